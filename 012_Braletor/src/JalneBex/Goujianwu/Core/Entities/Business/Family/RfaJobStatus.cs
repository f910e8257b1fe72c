namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family
{
    /// <summary>
    /// Stored as short so NotTranslated can be -99.
    /// </summary>
    public enum RfaJobStatus : short
    {
        NotTranslated = -99,
        Prepare = 0,
        Processing = 1,
        Success = 0x63,
        Failed = -1,

        /// <summary>
        /// No job was found for the file.
        /// </summary>
        NotFound = -2
    }
}
