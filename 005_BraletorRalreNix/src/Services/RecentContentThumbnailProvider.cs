/*
 * Supplies the Family that a RecentContentEntity stands for, by converting it back through an
 * IConverter that is taken from the container on first use and kept in a field.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.RalreNix.Services
{
    internal class RecentContentThumbnailProvider : FamilyThumbnailProvider<RecentContentEntity>
    {
        private IConverter<Family, RecentContentEntity> _converter;

        private IConverter<Family, RecentContentEntity> Converter => _converter ?? (_converter = Container.GetService<IConverter<Family, RecentContentEntity>>());

        protected override Family GetFamily(RecentContentEntity parameter)
        {
            return Converter.ConvertBack(parameter);
        }
    }
}
