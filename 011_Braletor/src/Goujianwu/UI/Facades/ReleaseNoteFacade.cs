using Braletor.Goujianwu.Core.Entities.Business;

namespace Braletor.Goujianwu.UI.Facades
{
    /// <summary>
    /// One release note as the release history shows it: version, name, description and publish time.
    /// </summary>
    public class ReleaseNoteFacade : IFacade<ReleaseNoteEntity>
    {
        public ReleaseNoteFacade(ReleaseNoteEntity model)
        {
            Model = model;
        }

        public ReleaseNoteEntity Model { get; }

        public string Description => Model.Description;

        public string Name => Model.Name;

        public string PublishTime => Model.PublishTime;

        public string Version => Model.Version;
    }
}
