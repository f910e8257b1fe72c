/***********************************************************************
* 文件名称: GoujianwuReporter.cs
* 模块描述: 构件物上报。
***********************************************************************/
using Braletor.JalneBex.Goujianwu.Services.GoujianwuServices;
using Braletor.JalneBex.Goujianwu.Services.Common;
using Braletor.JalneBex.Goujianwu.Tools.Windows;

namespace Braletor.JalneBex.Goujianwu.Report
{
    internal class GoujianwuReporter
    {
        /// <summary>
        /// Sends an install event to the feedback service, tagged with the version read from the
        /// registry at this moment; the third argument is null.
        /// </summary>
        internal void GoujianwuInstalled()
        {
            GoujianwuServices.Services.Feedback(FeedbackType.Install, RegistryManager.Manager.CurrentVersion, null);
        }

        /// <summary>
        /// Sends the uninstall event the same way, with the registry's current version and a null
        /// third argument.
        /// </summary>
        internal void GoujianwuUninstalled()
        {
            GoujianwuServices.Services.Feedback(FeedbackType.Uninstall, RegistryManager.Manager.CurrentVersion, null);
        }
    }
}
