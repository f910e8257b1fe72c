namespace Braletor.Goujianwu.Tools.Logger
{
    /// <summary>
    /// Members take 0 to 4 in declaration order; reordering them changes their numeric values.
    /// </summary>
    internal enum LogPart:uint
    {
        /// <summary>
        /// Value 0.
        /// </summary>
        Time,
        Kind,
        Type,
        Assembly,
        /// <summary>
        /// Value 4, the last part.
        /// </summary>
        Content
    }
}
