/*
 * Exercises CommandProvider with a test command. KeywordCommand is registered under the Search key
 * and copies the context's keyword into SearchExecutionData. Running it through the provider must
 * hand that data, with the same context, to the handler registered under Search's name and to no
 * other. The second test checks the public CanExecute, which accepts any object and rejects one
 * that is not a file-system context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// Commands registered with a view's command provider, and the handlers told what they did.
    /// </summary>
    public class CommandTests
    {
        [Fact]
        public void Handlers_get_what_the_command_registered_under_their_name_recorded()
        {
            var context = new FileSystemContext(new FakeFileSystem());
            context.SetSearchKeyword("door");
            var searchHandler = new RecordingHandler();
            var otherHandler = new RecordingHandler();
            // Handlers are keyed by the name string; the Open handler is the control that must
            // stay empty.
            var provider = new CommandProvider()
                .RegisterCommand<KeywordCommand>(PredefinedCommands.Search)
                .RegisterCommandExecutedHandler(PredefinedCommands.Search.Name(), searchHandler)
                .RegisterCommandExecutedHandler(PredefinedCommands.Open.Name(), otherHandler);

            // Execute is not awaited: KeywordCommand completes synchronously, so the handler is
            // expected to have run when the call returns.
            provider.GetCommandByKey(PredefinedCommands.Search).Execute(context);

            var (data, handledContext) = Assert.Single(searchHandler.Handled);
            Assert.Equal("door", Assert.IsType<SearchExecutionData>(data).Keyword);
            Assert.Same(context, handledContext);
            Assert.Empty(otherHandler.Handled);
        }

        [Fact]
        public void A_context_command_runs_only_on_a_view()
        {
            var command = new KeywordCommand();

            Assert.True(command.CanExecute(new FileSystemContext(new FakeFileSystem())));
            // Both calls bind to the base's public overload, as the override taking
            // IFileSystemContext is protected.
            Assert.False(command.CanExecute("door"));
        }

        public class KeywordCommand : FileSystemContextCommand
        {
            public override string GetCommandKey() => "Keyword";

            protected override bool CanExecute(IFileSystemContext context) => true;

            protected override Task Execute(string executionId, IFileSystemContext context)
            {
                // Data is stored under the executionId the base passes in; the first test checks
                // that this is what the Search handler receives.
                SetExecutionData(executionId, new SearchExecutionData { Keyword = context.GetSearchKeyword() });
                return Task.FromResult(true);
            }
        }

        private class RecordingHandler : IExecutionDataHandler
        {
            public List<(ExecutionData, IFileSystemContext)> Handled { get; } = new List<(ExecutionData, IFileSystemContext)>();

            public void Handle(ExecutionData data, IFileSystemContext context) => Handled.Add((data, context));
        }
    }
}
