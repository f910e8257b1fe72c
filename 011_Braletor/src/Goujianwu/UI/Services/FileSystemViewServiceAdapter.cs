/*
 * Implements the file-system layer's view service by forwarding every call unchanged to the
 * IViewService resolved from the container. The view service is looked up on first use and then
 * cached, so the adapter can be constructed before that service is resolvable. Results, including
 * pending tasks, pass straight back to the caller.
 */
namespace Braletor.Goujianwu.UI.Services
{
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.Tools.Basic;
    using Braletor.Goujianwu.Tools.Logger;
    using Braletor.Goujianwu.UI.FileSystem.Interfaces;
    using System.Threading.Tasks;

    class FileSystemViewServiceAdapter : LogObject, IFileSystemViewService
    {
        private IViewService _viewService;
        private IViewService ViewService
        {
            get
            {
                // The service is resolved on the first access and stored in the field, and every
                // later access reuses it.
                return _viewService ?? (_viewService = Container.GetService<IViewService>());
            }
        }

        public Task<EntityId> BrowseDirectory()
        {
            return ViewService.BrowseDirectory();
        }

        public void NotifyError(string text)
        {
            ViewService.NotifyError(text);
        }

        public void NotifyInfo(string text)
        {
            ViewService.NotifyInfo(text);
        }

        public Task<T> PromptForInput<T>(T obj)
        {
            return ViewService.PromptForInput(obj);
        }

        public Task<string> SelectLocalDirectory()
        {
            return ViewService.SelectLocalDirectory();
        }

        public Task<string[]> SelectLocalFiles()
        {
            return ViewService.SelectLocalFiles();
        }

        public Task<bool> ShowMessageDialog(MessageDialogData data)
        {
            return ViewService.ShowMessageDialog(data);
        }
    }
}
