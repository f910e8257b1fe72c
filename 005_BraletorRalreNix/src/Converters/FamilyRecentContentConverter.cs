/*
 * Builds a recent content entity from a family's stored last-use time, and finds the family again
 * by element id in the active document. The time is read from the family's schema data as a string
 * of seconds counted from Constants.StartTime.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.RalreNix.Schemas;
using Braletor.RalreNix.Services;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.RalreNix.Converters
{
	internal class FamilyRecentContentConverter : RevitService, IConverter<Family, RecentContentEntity>
	{
		public RecentContentEntity Convert(Family source)
		{
			if (source != null) {
				var transDate = source.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.LastUseTimeFieldName);
				// A family with no stored time, or a non-numeric one, is not treated as recent and
				// gives null.
				if ((string.IsNullOrWhiteSpace(transDate) == false) && double.TryParse(transDate, out double date)) {
					var entity = new RecentContentEntity(new EntityId(source.Id))
					             {
						             Name           = source.Name,
						             LastAccessTime = DoubleToDateTime(date),
					             };
					entity.CategoryId = new EntityId(source.GetCategory()?.Id.IntegerValue);
					return entity;
				}
			}

			return null;
		}

		public Family ConvertBack(RecentContentEntity target)
		{
			if (target != null && target.Id.Value is ElementId id) {
				return UIApp.ActiveUIDocument.Document.GetElement(id) as Family;
			}

			return null;
		}

		private static System.DateTime DoubleToDateTime(double number)
		{
			// Example: 90 adds one minute and thirty seconds to the start time.
			return (Constants.StartTime + System.TimeSpan.FromSeconds(number));
		}
	}
}
