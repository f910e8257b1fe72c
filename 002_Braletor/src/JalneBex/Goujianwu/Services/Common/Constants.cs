/*
 * Holds the service host plus the relative endpoint paths and error-code strings used by the
 * service layer. Endpoint values are paths without a host. Those containing {0} are
 * composite-format templates that need one argument substituted before use.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Common
{
    internal static class Constants
    {
        /// <summary>
        /// Unlike the const members, this is a get-only property initialised once. It is read at
        /// runtime instead of being copied into calling assemblies at compile time.
        /// </summary>
        public static string ServiceHost { get; } = "http://desktop.component-hub.example";

        internal const string FeedbackEndpoint = "feedback";

        internal const string Go = "go";
        internal const string MachineInfoEndpoint = "machine/info";

        internal const string UpgradeEndpoint = "upgrade";
        internal const string PublicCategoryEndpoint = "category/modules";
        internal const string PrivateCategoryEndpoint = "category/arrange";

        /// <summary>
        /// Example: string.Format(RfaDownloadEndpoint, 42) yields downloads/42. The other {0}
        /// templates follow the same pattern.
        /// </summary>
        internal const string RfaDownloadEndpoint = "downloads/{0}";
        internal const string RfaFamilyTypeEndpoint = "metadata/{0}/familyType";
        internal const string RfaPropertyEndpoint = "metadata/{0}/property";

        internal const string PublicRfaListEndpoint = "modules";
        internal const string PublicSearchEndpoint = "modules/search";

        internal const string PrivateRfaListEndpoint = "arrange";
        internal const string PrivateRfaSearchEndpoint = "arrange/search";
        internal const string PrivateRfaFileEndpoint = "arrange/{0}";
        internal const string PrivateRfaFileNameEndpoint = "arrange/{0}/name";
        internal const string PrivateRfaFileBatchEndpoint = "arrange/batch";

        internal const string SigninEndpoint = "signin";

        internal const string SingleSignOnEndpoint = "signin/sso";

        internal const string ValidateEndpoint = "signin/validate";

        internal const string ActivityInviteEndpoint = "activity/invite";

        internal const string DynamicUIEndpoint = "ribbon/configuration";

        /// <summary>
        /// Each code string below equals the code in the GoujianwuException attribute of one
        /// exception class. ExceptionFactory matches on that attribute text, so the two sides must
        /// be changed together.
        /// </summary>
        internal const string SystemErrorCode = "system.error";

        internal const string AuthenticationFailedCode = "authentication.failed";

        internal const string InvalidDesktopVersionCode = "desktop.exception";

        internal const string RfaVersionNotFoundCode = "rfa.version.absent";

        internal const string GetDownloadUrlFailedCode = "get.download.url.excption";

        internal const string InvalidArgumentCode = "illegal.argument";

        internal const string RfaAlreadyExists = "rfa.already.exist";
    }
}
