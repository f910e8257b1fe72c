using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace Braletor.Goujianwu.Core.Interfaces
{
    /// <summary>
    /// All dialogs, pickers and notifications go through this contract so callers stay free of WPF
    /// windows.
    /// </summary>
    public interface IViewService
    {
        Task<EntityId> BrowseDirectory();

        void CloseDetail();

        void CloseMainView();

        void NotifyError(string message);

        void NotifyInfo(string message);

        /// <summary>
        /// Returns a value of the same type that was passed in.
        /// </summary>
        Task<T> PromptForInput<T>(T input);

        void SaveStream(string name, Stream stream);

        Task<string> SelectFamilyType(string familyName, string[] familyTypes);

        Task<string> SelectFamilyType(IDetailedContent content, string triggerRegion = null);

        /// <summary>
        /// Variant of the family type picker shown from a separate process.
        /// </summary>
        Task<string> SelectFamilyTypeFromExternalProcess(string familyName, string[] familyTypes);

        void RefreshPrivateView();

        Task<string> SelectLocalDirectory();

        /// <summary>
        /// One file picked under the title, among those the filter ("Name|*.ext") lets through; null on cancel.
        /// </summary>
        Task<string> SelectLocalFile(string title, string filter);

        Task<string[]> SelectLocalFiles();

        Task<string> SelectSavePath(string name);

        /// <summary>
        /// Files picked among those the filter ("Name|*.ext") lets through; null on cancel.
        /// </summary>
        Task<string[]> SelectTargetLocalFiles(string filter);

        void ShowDetail(IDetailedContent content);

        /// <summary>
        /// resolved runs after an enterprise sign-in, rejected when the dialog is closed without
        /// one; either may be null.
        /// </summary>
        void ShowEnterpriseLoginDialog(Action resolved = null, Action rejected = null);

        void ShowLoginDialog();

        /// <summary>
        /// showTips shows the sign-in tips beside the form; resolved runs after a sign-in, rejected is handed
        /// to the dialog for a failure; either may be null.
        /// </summary>
        void ShowLoginDialog(bool showTips, Action resolved = null, Action rejected = null);

        Task<bool> ShowMessageDialog(MessageDialogData data);

        void ShowNotification(NotificationEntity notification);

        /// <summary>
        /// Opens a path, optionally with a keyword.
        /// </summary>
        void ShowPath(string path, string keyword = null);

        void ShowUpgradeWindow(IGoujianwuUpgrade upgrade);

        /// <summary>
        /// Completes with the window's true or false outcome.
        /// </summary>
        Task<bool> ShowWindow(Window window);
    }
}
