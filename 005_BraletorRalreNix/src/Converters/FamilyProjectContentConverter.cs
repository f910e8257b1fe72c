/*
 * Maps a Revit family to a project content entity and back. Convert takes the project id from the
 * document converter, keys the entity with the family's element id, and records the name with .rfa
 * appended, whether it can be edited, and its category. ConvertBack fetches the project through
 * the info service, turns it back into a document and looks up the element. ConvertAsync wraps the
 * synchronous result, while ConvertBackAsync awaits the project lookup instead of blocking on it.
 */
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Core = Braletor.Goujianwu.Core;

namespace Braletor.RalreNix.Converters
{
	internal class FamilyProjectContentConverter : LogObject, IConverter<Family, ProjectContentEntity>, IAsyncConverter<Family, ProjectContentEntity>
	{
		private IConverter<Document, Core.Entities.Domain.ProjectEntity> _projectConverter;
		private IRevitInfoService _revitInfoService;

		private IConverter<Document, Core.Entities.Domain.ProjectEntity> ProjectConverter =>
			_projectConverter ?? (_projectConverter = Container.GetService<IConverter<Document, Core.Entities.Domain.ProjectEntity>>());

		private IRevitInfoService RevitInfoService => _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

		public Task<ProjectContentEntity> ConvertAsync(Family source)
		{
			if (source == null) {
				return Task.FromResult((ProjectContentEntity)null);
			}

			return Task.FromResult(Convert(source));
		}

		public async Task<Family> ConvertBackAsync(ProjectContentEntity target)
		{
			if (target == null) {
				return null;
			}

			var result = await RevitInfoService.GetProject(target.ProjectId);

			if (result.Result == Result.OK) {
				var document = ProjectConverter.ConvertBack(result.Data);
				// Only ids that hold an ElementId can be looked up; any other value, or a failed
				// project lookup, gives null.
				if (target.Id.Value is ElementId id) {
					return document?.GetElement(id) as Family;
				}
			}

			return null;
		}

		public ProjectContentEntity Convert(Family source)
		{
			if (source == null) {
				return null;
			}

			var project = ProjectConverter.Convert(source.Document);

			// A document without an id yields no project, and so no entity.
			if (project == null) {
				return null;
			}

			// Example: a family named Door gets the Name Door.rfa.
			var entity = new ProjectContentEntity(project.Id, new EntityId(source.Id))
			             {
				             Name        = source.Name + ".rfa",
				             CanEdit     = source.IsEditable,
				             CategoryId  = new EntityId(source.GetFamilyCategory()?.Id)
			             };

			return entity;
		}

		public Family ConvertBack(ProjectContentEntity target)
		{
			if (target == null) {
				return null;
			}

			var result = RevitInfoService.GetProject(target.ProjectId).Result;

			if (result.Result == Result.OK) {
				var document = ProjectConverter.ConvertBack(result.Data);
				if (target.Id.Value is ElementId id) {
					return document?.GetElement(id) as Family;
				}
			}

			return null;
		}
	}
}
