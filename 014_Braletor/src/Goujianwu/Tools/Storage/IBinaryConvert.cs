namespace Braletor.Goujianwu.Tools.Storage
{
    /// <summary>
    /// 定义进行二进制转换的接口，用于存取数据缓存
    /// </summary>
    /// <typeparam name="T">缓存类型</typeparam>
    public interface IBinaryConvert<T>
    {
        /// <summary>
        /// 将 <typeparamref name="T"></typeparamref> 类型的数据转换为字节数组
        /// </summary>
        /// <param name="t">转换对象</param>
        byte[] Convert(T t);

        /// <summary>
        /// 将字节数组转换回确切类型的实例，如果转换失败得到空值
        /// </summary>
        /// <param name="binary">转换结果</param>
        T ConvertBack(byte[] binary);
    }
}
