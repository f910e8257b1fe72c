namespace Braletor.JalneBex.Goujianwu.Revit.Addin.Logger
{
    /// <summary>
    /// The signle logger pool to handle all kind of log content
    /// </summary>
    internal interface ILog
    {
        /// <summary>
        /// The path of log file
        /// </summary>
        string LogFile { get; }

        /// <summary>
        /// Override by child class to implement the conent sepecified infomation logger
        /// </summary>
        /// <param name="log">Information content to be logged</param>
        void Info(string log);

        /// <summary>
        /// Override by child class to implement the conent sepecified infomation logger
        /// </summary>
        /// <param name="format">Formatted string</param>
        /// <param name="objects">object content to be logged</param>
        void InfoFormat(string format, params object[] objects);

        /// <summary>
        /// Override by child class to implement the conent sepecified error logger
        /// </summary>
        /// <param name="log">Error content to be logged</param>
        void Error(string log);

        /// <summary>
        /// Override by child class to implement the conent sepecified error logger
        /// </summary>
        /// <param name="format">Formatted string</param>
        /// <param name="objects">object content to be logged</param>
        void ErrorFormat(string format, params object[] objects);

        /// <summary>
        /// Override by child class to implement the conent sepecified deug logger
        /// </summary>
        /// <param name="log">Debug content to be logged</param>
        void Debug(string log);

        /// <summary>
        /// Override by child class to implement the conent sepecified deug logger
        /// </summary>
        /// <param name="format">Formatted string</param>
        /// <param name="objects">object content to be logged</param>
        void DebugFormat(string format, params object[] objects);
    }
}
