namespace Braletor.JalneBex.Upgrade.Logger
{
    internal interface ILog
    {
        /// <summary>
        /// This is the path of the shared log file. Every logger writes to the same file.
        /// </summary>
        string LogFile { get; }

        /// <summary>
        /// 输出调试信息
        /// </summary>
        /// <param name="log">需要输出的信息.</param>
        void Debug(string log);

        /// <summary>
        /// 输出调试信息
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="objects">The objects.</param>
        void DebugFormat(string format, params object[] objects);

        /// <summary>
        /// 输出错误信息
        /// </summary>
        /// <param name="log">The log.</param>
        void Error(string log);

        /// <summary>
        /// Errors the format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="objects">The objects.</param>
        void ErrorFormat(string format, params object[] objects);

        /// <summary>
        /// 输出信息
        /// </summary>
        /// <param name="log">The log.</param>
        void Info(string log);

        /// <summary>
        /// Infoes the format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="objects">The objects.</param>
        void InfoFormat(string format, params object[] objects);
    }
}
