/*
 * Baseline filter that allows any non-null item and rejects null; AllowItem is virtual so a
 * derived filter can replace the check.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Filters
{
    /// <summary>
    /// 默认筛选器，只允许非null的项
    /// </summary>
    internal class DefaultFileSystemItemFilter : IFileSystemItemFilter
    {
        /// <summary>
        /// 是否允许项
        /// </summary>
        public virtual Task<bool> AllowItem(FileSystemItem item)
        {
            return Task.FromResult(item != null);
        }
    }
}
