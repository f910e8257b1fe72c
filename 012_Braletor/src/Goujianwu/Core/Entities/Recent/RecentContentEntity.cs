/*
 * A loaded content remembered by its last access time.
 */
namespace Braletor.Goujianwu.Core.Entities.Recent
{
    using System;
    using Interfaces;
    using Tools.Basic;

    public class RecentContentEntity : LoadedContentEntity, ICompareKeyProvider<DateTime>
    {
        #region Constructor

        public RecentContentEntity(EntityId id) : base(id)
        {
        }

        #endregion

        #region Properties

        public DateTime LastAccessTime { get; set; }

        #endregion

        #region Functions

        #region Implementation of ICompareKeyProvider

        /// <summary>
        /// Supplies LastAccessTime as the comparison key, so code comparing through
        /// ICompareKeyProvider orders recent items by access time.
        /// </summary>
        public DateTime ProviderCompareKey()
        {
            return LastAccessTime;
        }

        #endregion

        #endregion
    }
}
