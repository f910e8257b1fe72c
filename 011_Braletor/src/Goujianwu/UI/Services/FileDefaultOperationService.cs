namespace Braletor.Goujianwu.UI.Services
{
    using Braletor.Goujianwu.UI.Commands;
    using Braletor.Goujianwu.UI.Entities;
    using Braletor.Goujianwu.UI.FileSystem.Entities;
    using Braletor.Goujianwu.UI.FileSystem.Interfaces;
    using Braletor.Goujianwu.UI.FileSystem.Services;
    using System.Threading.Tasks;

    /// <summary>
    /// Provides the single "open file" operation for file-system entries.
    /// </summary>
    class FileDefaultOperationService : BaseOperationService
    {
        public FileDefaultOperationService(ICommandProvider provider) : base(provider)
        {
            // The command is registered with the provider in the constructor, so the OpenFile
            // operation below can resolve it.
            provider.RegisterCommand<OpenFileFileSystemCommand>(PredefinedCommands.OpenFile);
        }

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            return Task.FromResult(new OperationEntity[]
            {
                GetOperation(PredefinedCommands.OpenFile, operation =>
                {
                    // Fixed size of the operation's button, in WPF device-independent units.
                    operation.Width = 100;
                    operation.Height = 24;
                })
            });
        }
    }
}
