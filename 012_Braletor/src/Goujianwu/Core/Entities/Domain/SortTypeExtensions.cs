/*
 * Gives each sort type its Chinese display label.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public static class SortTypeExtensions
    {
        #region Functions

        public static string GetName(this SortType sort)
        {
            switch (sort)
            {
                case SortType.MostlyCollected:
                    return "收藏最多";
                // MostlyUsed is labelled as most downloaded.
                case SortType.MostlyUsed:
                    return "下载最多";
                case SortType.Latest:
                    return "最新上架";
                case SortType.General:
                    return "综合排序";
                default:
                    // Any other value, including an undefined cast, yields an empty label rather
                    // than an exception.
                    return "";
            }
        }

        #endregion
    }
}
