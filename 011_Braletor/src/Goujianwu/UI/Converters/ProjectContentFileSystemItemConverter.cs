/*
 * Maps project content entities to file items, keeping the project id and edit permission in the
 * item's key-value store, and rebuilds entities from those values. Both directions are synchronous
 * and make no service calls.
 */
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.FileSystem.Entities;

using IConverter = Braletor.Goujianwu.Tools.Interfaces.IConverter<Braletor.Goujianwu.Core.Entities.Project.ProjectContentEntity,
                                                    Braletor.Goujianwu.UI.FileSystem.Entities.FileSystemItem>;

namespace Braletor.Goujianwu.UI.Converters
{
    internal class ProjectContentFileSystemItemConverter : LogObject, IConverter
    {
        /// <summary>
        /// Both directions use these keys, so changing one without the other breaks the round trip.
        /// </summary>
        private readonly string ProjectIdKey = "ProjectId";
        private readonly string CanEditKey = "CanEdit";

        public FileSystemItem Convert(ProjectContentEntity source)
        {
            FileSystemItem item = new FileItem(source.Id)
                                  {
                                      Name = source.Name
                                  };
            item.SetValue(ProjectIdKey, source.ProjectId);
            item.SetValue(CanEditKey, source.CanEdit);
            return item;
        }

        public ProjectContentEntity ConvertBack(FileSystemItem target)
        {
            // A missing value, or one that is not an EntityId, leaves projectId null.
            var projectId = target.GetValue(ProjectIdKey) as EntityId;
            var canEdit = false;
            // A missing value, or one that is not a boolean, leaves CanEdit false.
            if (target.GetValue(CanEditKey) is bool b)
            {
                canEdit = b;
            }

            return new ProjectContentEntity(projectId, target.Id)
                   {
                       Name = target.Name,
                       CanEdit = canEdit
                   };
        }
    }
}
