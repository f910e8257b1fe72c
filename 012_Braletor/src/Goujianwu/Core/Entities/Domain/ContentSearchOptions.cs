/*
 * Search options for contents: a keyword fixed at construction, plus settable platform, version
 * and sources to exclude.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class ContentSearchOptions
    {
        #region Constructor

        public ContentSearchOptions(string keyword)
        {
            Keyword = keyword;
        }

        #endregion

        #region Properties

        public string Keyword { get; }

        public string Platform { get; set; }

        public string[] SourcesExcluded { get; set; }

        public string Version { get; set; }

        #endregion
    }
}
