/*
 * Builds one client description string from the OS version, screen resolutions, program version
 * and Revit version, each followed by ";". The first result is kept in Cache and returned on every
 * later call.
 */
using System.Linq;
using System.Text;
using Braletor.JalneBex.Goujianwu.Core;
using Braletor.JalneBex.Goujianwu.Tools.OS;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Request
{
    static class UserAgent
    {
        #region Properties ...
        private static string Cache { get; set; }
        private static string DesktopVersion { get { return GoujianwuRuntime.CurrentRuntime.GoujianwuVersion; } }
        private static string OsVersion { get { return WindowsRegistry.OsVersion; } }
        private static string RevitVersion { get { return string.Format("Revit{0}", GoujianwuRuntime.CurrentRuntime.RevitVersion); } }
        private static string ScreenResolution
        {
            get
            {
                // Each screen becomes WidthxHeight, joined by commas: two screens of 1920x1080 and
                // 1280x1024 give "1920x1080,1280x1024".
                return string.Join(",", Machine.ScreenResolutions().Select(size => string.Format("{0}x{1}", size.Width, size.Height)));
            }
        }
        #endregion
        #region Public Methods ...
        public static string GetUserAgent()
        {
            // Only a null or blank Cache triggers a build, so later changes to the runtime values
            // are not reflected after the first call.
            if (string.IsNullOrWhiteSpace(Cache))
            {
                var builder = new StringBuilder();
                builder.Append(OsVersion).Append(";");
                builder.Append(ScreenResolution).Append(";");
                builder.Append(DesktopVersion).Append(";");
                builder.Append(RevitVersion).Append(";");
                // The result ends with a semicolon, for example
                // "<os>;1920x1080;<version>;Revit2019;".
                Cache = builder.ToString();
            }
            return Cache;
        }
        #endregion

    }
}
