/*
 * Combines several item filters so that an item passes when at least one of them allows it; the
 * filter array is exposed publicly.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Filters
{
    /// <summary>
    /// 逻辑或筛选器
    /// </summary>
    internal class OrFileSystemItemFilter : IFileSystemItemFilter
    {
        /// <summary>
        /// 逻辑或筛选器
        /// </summary>
        public OrFileSystemItemFilter(params IFileSystemItemFilter[] filters)
        {
            if (filters == null || filters.Length == 0)
                throw new ArgumentException("the argument is null or empty!", nameof(filters));
            this.Filters = filters;
        }

        /// <summary>
        /// 筛选器
        /// </summary>
        public IFileSystemItemFilter[] Filters { get; }

        /// <summary>
        /// 是否允许项
        /// </summary>
        public Task<bool> AllowItem(FileSystemItem item)
        {
            // Waits on each child's task in order and stops at the first true; if none allows the
            // item, the completed task carries false.
            return Task.FromResult(this.Filters.Any(filter => filter.AllowItem(item).Result));
        }
    }
}
