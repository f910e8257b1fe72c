using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.FileSystem.Commands
{
    /// <summary>
    /// A command run either on one item (an ICommandParameter) or on a whole view (an
    /// IFileSystemContext); a parameter that is both counts as an item parameter.
    /// </summary>
    public abstract class FileSystemCommand : BaseFileSystemCommand
    {
        public override bool CanExecute(object parameter)
        {
            if (parameter is ICommandParameter commandParameter)
            {
                return CanExecute(commandParameter);
            }

            return parameter is IFileSystemContext context && CanExecute(context);
        }

        public abstract bool CanExecute(IFileSystemContext context);

        public abstract bool CanExecute(ICommandParameter parameter);

        protected override Task ExecuteAsync(string executionId, object parameter)
        {
            return FileSystemExecute(executionId, parameter);
        }

        protected abstract Task FileSystemExecute(string id, object parameter);

        protected override IFileSystemContext GetContext(object parameter)
        {
            return (parameter as ICommandParameter)?.Context ?? parameter as IFileSystemContext;
        }
    }
}
