/*
 * Shared reason text "Not Supported" for results.
 */
namespace Braletor.Goujianwu.Tools.Basic
{
    public static class ResultReason
    {
        public static string NotSupported { get; } = "Not Supported";
    }
}
