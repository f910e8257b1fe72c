namespace Braletor.Goujianwu.Tools.Logger.Interfaces
{
    /// <summary>
    /// 表示一个日志记录器所需要具备的基本功能
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// 获取当前日志记录器所对应的日志文件路径
        /// </summary>
        string LogFile { get; }

        /// <summary>
        /// 记录一条消息为 Debug 类型
        /// </summary>
        /// <param name="log">记录的日志</param>
        void Debug(object log);

        /// <summary>
        /// 记录一条消息为 Debug 类型
        /// </summary>
        /// <param name="format">
        /// 日志格式化字符串
        /// </param>
        /// <param name="objects">
        /// 需要被格式化进日志的对象数组
        /// </param>
        void DebugFormat(string format, params object[] objects);

        /// <summary>
        /// 记录一条消息为 Error 类型
        /// </summary>
        /// <param name="log">记录的日志</param>
        void Error(object log);

        /// <summary>
        /// 记录一条消息为 Error 类型
        /// </summary>
        /// <param name="format">该类型的日志格式化字符串</param>
        /// <param name="objects">需要被格式化进日志的对象数组</param>
        void ErrorFormat(string format, params object[] objects);

        /// <summary>
        /// 记录一条消息为 Info 类型
        /// </summary>
        /// <param name="log">记录的日志</param>
        void Info(object log);

        /// <summary>
        /// 记录一条消息为 Info 类型
        /// </summary>
        /// <param name="format">该类型的日志格式化字符串</param>
        /// <param name="objects">需要被格式化进日志的对象数组</param>
        void InfoFormat(string format, params object[] objects);
    }
}
