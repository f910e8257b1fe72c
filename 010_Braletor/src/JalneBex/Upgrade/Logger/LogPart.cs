namespace Braletor.JalneBex.Upgrade.Logger
{
    /// <summary>
    /// These values only identify fields. Output order comes from LogFormat.Parts, not from these
    /// numbers.
    /// </summary>
    internal enum LogPart : uint
    {
        /// <summary>
        /// The time
        /// </summary>
        Time = 0,
        /// <summary>
        /// The kind
        /// </summary>
        Kind,
        /// <summary>
        /// The type
        /// </summary>
        Type,
        /// <summary>
        /// The assembly
        /// </summary>
        Assembly,
        /// <summary>
        /// The content
        /// </summary>
        Content
    }
}
