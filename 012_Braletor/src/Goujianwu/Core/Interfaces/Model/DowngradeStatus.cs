namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    /// <summary>
    /// Unknown is 0, the default for an unset status.
    /// </summary>
    public enum DowngradeStatus
    {
        Unknown = 0,

        Processing = 1,

        Success = 2,

        Failed = 3,

        /// <summary>
        /// Other names callers use, and Cancel for a polling given up.
        /// </summary>
        Waiting = Processing,
        Reported = Success,
        Error = Failed,
        Cancel = 4
    }
}
