using System.Threading.Tasks;

namespace Braletor.Goujianwu.Tools.Rest
{
    /// <summary>
    /// 定义 Rest 服务应当具备的功能
    /// </summary>
    public interface IRestService
    {
        /// <summary>
        /// 执行 Rest 请求
        /// </summary>
        /// <param name="data">请求数据</param>
        /// <param name="handler">反序列化请求内容所使用的类型处理器</param>
        /// <param name="force">是否强制刷新缓存</param>
        /// <typeparam name="T">发送请求返回的类型</typeparam>
        /// <returns>返回数据</returns>
        Task<T> Invoke<T>(RequestData data, IResponseHandler handler, bool force);
    }
}
