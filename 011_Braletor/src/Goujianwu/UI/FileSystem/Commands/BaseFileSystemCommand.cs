using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.MVVM;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.FileSystem.Commands
{
    /// <summary>
    /// A command of a file-system view. Each execution gets its own id; what the execution records
    /// under that id with SetExecutionData is passed on through Executed once it has finished.
    /// </summary>
    public abstract class BaseFileSystemCommand : LogObject, ICommand, IRaiseCanExecuteChanged
    {
        private readonly ConcurrentDictionary<string, ExecutionData> _executionData =
            new ConcurrentDictionary<string, ExecutionData>();

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raised after an execution that recorded data, with that data and the view it ran in.
        /// </summary>
        public event Action<ExecutionData, IFileSystemContext> Executed;

        public abstract bool CanExecute(object parameter);

        public async void Execute(object parameter)
        {
            var executionId = Guid.NewGuid().ToString();
            try
            {
                await ExecuteAsync(executionId, parameter);
            }
            catch (Exception e)
            {
                Error(e);
            }
            finally
            {
                if (_executionData.TryRemove(executionId, out var data))
                {
                    Executed?.Invoke(data, GetContext(parameter));
                }
            }
        }

        public abstract string GetCommandKey();

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        protected abstract Task ExecuteAsync(string executionId, object parameter);

        protected abstract IFileSystemContext GetContext(object parameter);

        protected void SetExecutionData(string executionId, ExecutionData data)
        {
            _executionData[executionId] = data;
        }
    }
}
