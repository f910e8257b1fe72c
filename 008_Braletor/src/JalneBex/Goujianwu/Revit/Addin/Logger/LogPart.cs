namespace Braletor.JalneBex.Goujianwu.Revit.Addin.Logger
{
    /// <summary>
    /// The unit parts that consist of logger
    /// </summary>
    internal enum LogPart : uint
    {
        /// <summary>
        /// Indicate the time when the logger is raised based on the time format defined in <see cref="LogConfig"/>
        /// </summary>
        Time = 0x00,

        /// <summary>
        /// Indicate the kind of log is raised, i.e. Info or Error
        /// </summary>
        Kind = 0x01,

        /// <summary>
        /// Indicate the class type who raised the log
        /// </summary>
        Type = 0x02,
        
        /// <summary>
        /// Indicate the assmebly who contains the class, who raised the log
        /// </summary>
        Assembly = 0x03,

        /// <summary>
        /// Indicate the content of the log
        /// </summary>
        Content = 0x04
    }
}
