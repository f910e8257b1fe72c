using System;
using System.Collections.Generic;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.Core.Entities
{
    /// <summary>
    /// The engines' name for DelegateContentSearchEngineController: the same delegate adapter, taken
    /// as the IContentSearchEngineControl that IContentSearchEngine.Search expects.
    /// </summary>
    public class DelegateContentSearchEngineControl : DelegateContentSearchEngineController, IContentSearchEngineControl
    {
        /// <summary>
        /// Reports are ignored; only Commit has an effect.
        /// </summary>
        public DelegateContentSearchEngineControl(Action<IEnumerable<ISearchableContent>> committer) : base(committer)
        {
        }
    }
}
