using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// The commands of one file-system view, by name, and the handlers told about their
    /// executions. Register methods return the provider so registrations can be chained.
    /// </summary>
    public interface ICommandProvider
    {
        /// <summary>
        /// Null when nothing is registered under the key.
        /// </summary>
        CommandEntity GetCommandByKey(string key);

        CommandEntity GetCommandByKey(PredefinedCommands key);

        ICommandProvider RegisterCommand(PredefinedCommands name, CommandEntity command);

        ICommandProvider RegisterCommand<T>(string name) where T : BaseFileSystemCommand, new();

        ICommandProvider RegisterCommand<T>(PredefinedCommands name) where T : BaseFileSystemCommand, new();

        /// <summary>
        /// The handler is told about every execution of the command registered under the name
        /// that recorded execution data.
        /// </summary>
        ICommandProvider RegisterCommandExecutedHandler(string name, IExecutionDataHandler handler);
    }
}
