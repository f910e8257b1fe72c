/*
 * Holds the error-code strings the server can return, two REST service type names and three host
 * base addresses, plus the generic JSON envelope that replies are deserialized into. Each host is
 * computed once, during static initialization, so changing the environment variable after first
 * use has no effect.
 */
namespace Braletor.Goujianwu.Services.Common
{
    internal static class Constants
    {
        /// <summary>
        /// Error codes as they appear in the code field of a server reply.
        /// </summary>
        internal const string SystemErrorCode = "system.error";
        internal const string AuthenticationFailedCode = "authentication.failed";
        internal const string InvalidDesktopVersionCode = "desktop.exception";
        internal const string RfaVersionNotFoundCode = "rfa.version.absent";
        internal const string GetDownloadUrlFailedCode = "get.download.url.excption";
        internal const string InvalidArgumentCode = "illegal.argument";
        internal const string RfaAlreadyExistsCode = "rfa.already.exist";
        internal const string Md5NotFoundCode = "md5.not.found";

        /// <summary>
        /// Service type names used to tell business calls from account calls.
        /// </summary>
        internal const string BusinessRestServiceType = "business";
        internal const string AccountRestServiceType = "account";

        public static string ServiceHost { get; } = Host("https://api.componentcloud.example");
        public static string AccountHost { get; } = Host("https://account.componentcloud.example");
        public static string StaticHost { get; } = Host("https://static.componentcloud.example");

        /// <summary>
        /// GOUJIANWU_SERVER (e.g. http://127.0.0.1:5080, the stand-in in stubs/GoujianwuServer), when set,
        /// replaces all three hosts; unset, the hosts above stay.
        /// </summary>
        private static string Host(string host) =>
            System.Environment.GetEnvironmentVariable("GOUJIANWU_SERVER")?.Trim().TrimEnd('/') is string s && s.Length > 0 ? s : host;
    }

    /// <summary>
    /// Envelope of a server reply. The response handler checks Code for success and returns Data;
    /// Nonce is not read in the handler.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class GoujianwuResponse<T>
    {
        [System.Runtime.Serialization.DataMember(Name = "code")]
        public string Code { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "data")]
        public T Data { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "message")]
        public string Message { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "nonce")]
        public string Nonce { get; set; }
    }
}
