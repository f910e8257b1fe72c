/*
 * Pairs a content item with one version number for display, so that VersionString renders a
 * version such as 2019 as "Revit 2019".
 */
namespace Braletor.Goujianwu.UI.Entities
{
    using Braletor.Goujianwu.Core.Interfaces.Model;

    public class ContentVersionEntity
    {
        internal ContentVersionEntity(IContent content, int version)
        {
            this.Version = version;
            this.Content = content;
        }

        public IContent Content { get; }

        public int Version { get; }

        public string VersionString
        {
            get
            {
                return $"Revit {this.Version}";
            }
        }
    }
}
