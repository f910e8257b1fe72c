using System.Collections.Generic;

namespace Braletor.Goujianwu.Tools.Rest
{
    /// <summary>
    /// 用于指定响应内容的处理方式，由该抽象类型对象处理后创建给用户的返回类型 
    /// </summary>
    public interface IResponseHandler
    {
        // 外部提供的参数是请求数据实例，将请求的原始返回结果中的 Content 部分进行转换
        // 用于将一个 JSON 对象处理为复杂的业务逻辑类型的实例
        /// <summary>
        /// 使用当前处理器将请求描述和收到的返回结果进行处理
        /// </summary>
        /// <param name="request">请求的描述数据</param>
        /// <param name="headers">返回结果的头部，名称不区分大小写</param>
        /// <param name="content">请求收到的返回数据部分，即回复正文的文本</param>
        T HandleResponse<T>(RequestData request, IDictionary<string, object> headers, object content);
    }
}
