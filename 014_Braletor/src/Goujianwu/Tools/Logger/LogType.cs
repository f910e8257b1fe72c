namespace Braletor.Goujianwu.Tools.Logger
{
    /// <summary>
    /// 用于指代日志的各种类型的枚举
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Debug 类型日志
        /// </summary>
        Debug,
        /// <summary>
        /// Error 类型日志
        /// </summary>
        Error,
        /// <summary>
        /// Info 类型日志
        /// </summary>
        Info
    }
}
