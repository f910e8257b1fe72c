namespace Braletor.Goujianwu.Tools.Storage
{
    /// <summary>
    /// 定义缓存使用的策略接口
    /// </summary>
    public interface ICacheStrategy<T> where T : new()
    {
        /// <summary>
        /// 判断读取到的对象是否应当被使用
        /// </summary>
        /// <param name="cache">读取到的缓存组件</param>
        /// <returns>是否可以使用</returns>
        bool ValidateCache(StorageCache<T> cache);
    }
}
