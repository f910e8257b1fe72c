/*
 * Collection of contents built on BaseCollectionEntity, optionally with a total count.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
#endregion

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    /// <summary>
    /// Content basic information collection
    /// </summary>
    public class ContentCollectionEntity : BaseCollectionEntity<IContent>
    {
        #region Constructor

        /// <summary>
        /// Both constructors run ToList once, so a lazy query is evaluated here and later changes
        /// to the source don't reach the collection; a null sequence throws ArgumentNullException.
        /// </summary>
        public ContentCollectionEntity(IEnumerable<IContent> contents)
            : base(contents.ToList())
        {
        }

        public ContentCollectionEntity(IEnumerable<IContent> list, int totalCount) : base(list.ToList(), totalCount)
        {
        }

        #endregion
    }
}
