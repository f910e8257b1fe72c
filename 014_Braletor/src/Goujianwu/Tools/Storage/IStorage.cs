namespace Braletor.Goujianwu.Tools.Storage
{
    /// <summary>
    /// 描述缓存的抽象接口声明
    /// </summary>
    /// <typeparam name="T">缓存的数据类型</typeparam>
    public interface IStorage<T> where T: new()
    {
        /// <summary>
        /// 读取缓存的内容
        /// </summary>
        T Read();

        /// <summary>
        /// 存储提供的对象
        /// </summary>
        void Store(T t);
    }
}
