/*
 * Combines several item filters so that an item passes only when every one of them allows it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Filters
{
    /// <summary>
    /// 逻辑与筛选器
    /// </summary>
    public class AndFileSystemItemFilter : IFileSystemItemFilter
    {
        /// <summary>
        /// 逻辑与筛选器
        /// </summary>
        public AndFileSystemItemFilter(params IFileSystemItemFilter[] filters)
        {
            // Calling with no arguments produces an empty params array, which is rejected here
            // just like null.
            if (filters == null || filters.Length == 0)
                throw new ArgumentException("the argument is null or empty!", nameof(filters));
            this.Filters = filters;
        }

        /// <summary>
        /// 筛选器
        /// </summary>
        private IFileSystemItemFilter[] Filters { get; }

        /// <summary>
        /// 是否允许项
        /// </summary>
        public Task<bool> AllowItem(FileSystemItem item)
        {
            // Waits on each child's task in order and stops at the first false, so later filters
            // are not run; the combined answer is returned as an already completed task.
            return Task.FromResult(this.Filters.All(filter => filter.AllowItem(item).Result));
        }
    }
}
