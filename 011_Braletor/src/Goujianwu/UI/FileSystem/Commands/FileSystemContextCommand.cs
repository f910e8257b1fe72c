using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.FileSystem.Commands
{
    /// <summary>
    /// A command run on a file-system view as a whole (its selection, its directory); its
    /// parameter is the view's IFileSystemContext. Any other parameter disables it.
    /// </summary>
    public abstract class FileSystemContextCommand : BaseFileSystemCommand
    {
        public override bool CanExecute(object parameter)
        {
            return parameter is IFileSystemContext context && CanExecute(context);
        }

        protected abstract bool CanExecute(IFileSystemContext context);

        protected abstract Task Execute(string executionId, IFileSystemContext context);

        protected override Task ExecuteAsync(string executionId, object parameter)
        {
            return parameter is IFileSystemContext context ? Execute(executionId, context) : Task.FromResult(false);
        }

        protected override IFileSystemContext GetContext(object parameter)
        {
            return parameter as IFileSystemContext;
        }
    }
}
