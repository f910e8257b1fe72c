namespace Braletor.Goujianwu.Tools.Message
{
    /// <summary>
    /// Values are set explicitly, so they stay fixed if members are reordered.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Default value of the enum.
        /// </summary>
        Local = 0,
        Server = 1,
        User = 2
    }
}
