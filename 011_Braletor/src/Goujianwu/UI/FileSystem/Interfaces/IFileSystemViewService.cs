using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// The dialogs and notices a file-system view needs from the application.
    /// </summary>
    public interface IFileSystemViewService
    {
        Task<EntityId> BrowseDirectory();

        void NotifyError(string text);

        void NotifyInfo(string text);

        Task<T> PromptForInput<T>(T obj);

        Task<string> SelectLocalDirectory();

        Task<string[]> SelectLocalFiles();

        Task<bool> ShowMessageDialog(MessageDialogData data);
    }
}
