namespace Braletor.Goujianwu.UI.Services
{
    using Braletor.Goujianwu.UI.Commands;
    using Braletor.Goujianwu.UI.Entities;
    using Braletor.Goujianwu.UI.FileSystem.Entities;
    using Braletor.Goujianwu.UI.FileSystem.Interfaces;
    using Braletor.Goujianwu.UI.FileSystem.Services;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Provides the single default operation of the selection (the double-click of an item): a selected
    /// directory opens, a selected file is run ("open file", which places a family).
    /// </summary>
    class FileDefaultOperationService : BaseOperationService
    {
        public FileDefaultOperationService(ICommandProvider provider) : base(provider)
        {
            // The commands are registered with the provider in the constructor, so the Open and
            // OpenFile operations below can resolve them.
            provider.RegisterCommand<OpenDirectoryFileSystemCommand>(PredefinedCommands.Open);
            provider.RegisterCommand<OpenFileFileSystemCommand>(PredefinedCommands.OpenFile);
        }

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            return Task.FromResult(new OperationEntity[]
            {
                GetOperation(context?.GetSelectedItems()?.FirstOrDefault() is DirectoryItem ? PredefinedCommands.Open : PredefinedCommands.OpenFile, operation =>
                {
                    // Fixed size of the operation's button, in WPF device-independent units.
                    operation.Width = 100;
                    operation.Height = 24;
                })
            });
        }
    }
}
