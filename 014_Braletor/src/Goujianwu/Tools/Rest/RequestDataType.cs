namespace Braletor.Goujianwu.Tools.Rest
{
    /// <summary>
    /// 请求数据中参数的类型
    /// </summary>
    public enum RequestDataType
    {
        /// <summary>
        /// 表示该参数需要加在 URL 的问号之后
        /// 如： http://example.com/get?key1=value1&key2=value2
        /// </summary>
        Query,
        /// <summary>
        /// 表示该参数需要加入到 Body 中，通常用于 Post/Put 形式的请求
        /// </summary>
        Body,
        /// <summary>
        /// 表示该参数需要加入到请求的头部
        /// </summary>
        Header,
        /// <summary>
        /// 表示该参数将作为缓存的 Key
        /// </summary>
        Cache,
        /// <summary>
        /// 表示该参数为路径的一部分
        /// 如：http://example.com/users/{0}
        /// {0} 由 Index 为 0 的参数提供
        /// </summary>
        Path,
        QueryString = Query,
        PostData = Body,
        Url = Path,
        RelativeUrl = Path
    }
}
