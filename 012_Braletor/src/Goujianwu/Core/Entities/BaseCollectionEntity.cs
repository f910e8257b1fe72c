#region using

using System.Collections;
using System.Collections.Generic;

#endregion

namespace Braletor.Goujianwu.Core.Entities
{
    /// <summary>
    /// One page of entities together with the total count of all matches, which can be larger than
    /// the page (for example 20 items out of 340).
    /// </summary>
    public abstract class BaseCollectionEntity<T> : IEnumerable<T>
    {
        #region Constructor

        /// <summary>
        /// Without a total count, the total is the size of the list.
        /// </summary>
        protected BaseCollectionEntity(IList<T> list) : this(list, list.Count)
        {
        }

        protected BaseCollectionEntity(IList<T> list, int totalCount)
        {
            List = list;
            TotalCount = totalCount;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Number of entities on this page.
        /// </summary>
        public int Count => List.Count;

        public int TotalCount { get; }

        private IList<T> List { get; }

        #endregion

        #region Functions

        public IEnumerator<T> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
