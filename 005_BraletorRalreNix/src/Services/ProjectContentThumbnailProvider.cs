/*
 * Supplies the Family that a ProjectContentEntity stands for, by converting the entity back
 * through an IConverter that is taken from the container on first use and then kept in a field.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.RalreNix.Services
{
    internal class ProjectContentThumbnailProvider : FamilyThumbnailProvider<ProjectContentEntity>
    {
        private IConverter<Family, ProjectContentEntity> _converter;

        private IConverter<Family, ProjectContentEntity> Converter => _converter ?? (_converter = Container.GetService<IConverter<Family, ProjectContentEntity>>());

        protected override Family GetFamily(ProjectContentEntity parameter)
        {
            return Converter.ConvertBack(parameter);
        }
    }
}
