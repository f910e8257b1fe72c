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

        Failed = 3
    }
}
