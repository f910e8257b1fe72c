namespace Braletor.Goujianwu.Tools.Rest
{
    /// <summary>
    /// 请求数据的格式
    /// </summary>
    public enum RequestDataFormat
    {
        /// <summary>
        /// JSON 格式
        /// </summary>
        Json,
        /// <summary>
        /// 文件格式
        /// </summary>
        File
    }
}
