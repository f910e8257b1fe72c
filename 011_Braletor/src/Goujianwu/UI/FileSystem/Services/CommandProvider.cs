/*
 * Keeps two name-keyed maps, one of command entities and one of execution-data handler lists.
 * RegisterCommand<T> builds the command, hooks its Executed event to OnExecuted under the
 * registration name and wraps it in an entity. The PredefinedCommands overloads go through the
 * enum's Name(), so both key styles share one dictionary. Handlers may be registered before or
 * after their command, because OnExecuted looks them up only when a command runs.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.FileSystem.Services
{
    /// <summary>
    /// Keeps the commands of one file-system view by name. A command registered by type is
    /// created here, and what each of its executions records goes to the handlers registered
    /// under the same name, in the order they were registered.
    /// </summary>
    public class CommandProvider : LogObject, ICommandProvider
    {
        /// <summary>
        /// A later registration under the same name replaces the entry, since the indexer setter is
        /// used rather than TryAdd.
        /// </summary>
        private readonly ConcurrentDictionary<string, CommandEntity> _commands =
            new ConcurrentDictionary<string, CommandEntity>();

        private readonly ConcurrentDictionary<string, List<IExecutionDataHandler>> _handlers =
            new ConcurrentDictionary<string, List<IExecutionDataHandler>>();

        public CommandEntity GetCommandByKey(string key)
        {
            // A null key returns null before reaching TryGetValue, which throws on a null key for
            // ConcurrentDictionary.
            return key != null && _commands.TryGetValue(key, out var command) ? command : null;
        }

        public CommandEntity GetCommandByKey(PredefinedCommands key)
        {
            return GetCommandByKey(key.Name());
        }

        public ICommandProvider RegisterCommand(PredefinedCommands name, CommandEntity command)
        {
            // No Executed hook is added here, so this provider calls no handlers for an entity
            // registered this way.
            _commands[name.Name()] = command;
            return this;
        }

        public ICommandProvider RegisterCommand<T>(string name) where T : BaseFileSystemCommand, new()
        {
            var command = new T();
            // The lambda captures the name, so the handlers reached are those registered under
            // this name at the time the command runs.
            command.Executed += (data, context) => OnExecuted(name, data, context);
            _commands[name] = new CommandEntity(command);
            return this;
        }

        public ICommandProvider RegisterCommand<T>(PredefinedCommands name) where T : BaseFileSystemCommand, new()
        {
            return RegisterCommand<T>(name.Name());
        }

        public ICommandProvider RegisterCommandExecutedHandler(string name, IExecutionDataHandler handler)
        {
            var handlers = _handlers.GetOrAdd(name, key => new List<IExecutionDataHandler>());
            // GetOrAdd only guards the dictionary; the List itself is not thread-safe, so adding
            // here and copying in OnExecuted both lock the same list.
            lock (handlers)
            {
                handlers.Add(handler);
            }

            return this;
        }

        private void OnExecuted(string name, ExecutionData data, IFileSystemContext context)
        {
            if (!_handlers.TryGetValue(name, out var handlers))
            {
                return;
            }

            IExecutionDataHandler[] snapshot;
            lock (handlers)
            {
                // Handlers are copied under the lock and called outside it, so a handler may
                // register another without changing the list being enumerated. A handler added
                // during a run is first called on the next execution.
                snapshot = handlers.ToArray();
            }

            foreach (var handler in snapshot)
            {
                handler.Handle(data, context);
            }
        }
    }
}
