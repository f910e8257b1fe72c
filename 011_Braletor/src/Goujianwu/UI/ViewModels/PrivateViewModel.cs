using System;
using System.Linq;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Events;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.Tools.MVVM;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.CommandHandlers.Private;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services.FileSystems;
using Braletor.Goujianwu.UI.Services.Private;
using Braletor.Goujianwu.UI.Views;
using IFileSystem = Braletor.Goujianwu.UI.FileSystem.Interfaces.IFileSystem;
using IOperationService = Braletor.Goujianwu.UI.FileSystem.Interfaces.IOperationService;

namespace Braletor.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// The private cloud page (PrivateView, "/private/cloud"): the private space's file system browsed in a
    /// file system context, with the private commands, their analytics handlers and the private operation
    /// services (bars, context menu, item list, file default) over one command provider. Uploads go into
    /// the root directory of the space.
    /// </summary>
    [TargetView(typeof(PrivateView))]
    public class PrivateViewModel : BaseViewModel, IRefreshable
    {
        private ICommand _mouseDoubleClickCommand;

        public PrivateViewModel()
        {
            FileSystem = new PrivateFileSystem();
            CommandProvider = new CommandProvider()
                .RegisterCommand<PrivateRenameCommand>(PredefinedCommands.Rename)
                .RegisterCommand<PrivateSearchCommand>(PredefinedCommands.Search)
                .RegisterCommand<PrivateContentShareCommand>(PrivateContentShareCommand.CommandKey)
                .RegisterCommand<PrivateUploadCommand>(PredefinedCommands.Upload)
                .RegisterCommand<PrivateMakeDirectoryCommand>(PredefinedCommands.CreateFolder)
                .RegisterCommand<PrivateDeleteCommand>(PredefinedCommands.Delete)
                .RegisterCommand<PrivateCutCommand>(PredefinedCommands.Cut)
                .RegisterCommand<PrivatePasteCommand>(PredefinedCommands.Paste)
                .RegisterCommand<FavoriteNavUpCommand>(PredefinedCommands.NavUp)
                .RegisterCommandExecutedHandler(PredefinedCommands.Delete.Name(), new PrivateContentDeleteAnalyzeHandler())
                .RegisterCommandExecutedHandler(PredefinedCommands.CreateFolder.Name(), new PrivateContentMakeDirectoryAnalyzeHandler())
                .RegisterCommandExecutedHandler(PredefinedCommands.Open.Name(), new PrivateContentOpenDirectoryAnalyzeHandler())
                .RegisterCommandExecutedHandler(PredefinedCommands.Paste.Name(), new PrivateContentPasteAnalyzeHandler())
                .RegisterCommandExecutedHandler(PredefinedCommands.Rename.Name(), new PrivateContentRenameAnalyzeHandler())
                .RegisterCommandExecutedHandler(PredefinedCommands.Search.Name(), new PrivateContentSearchAnalyzeHandler())
                .RegisterCommandExecutedHandler(PrivateContentShareCommand.CommandKey, new PrivateContentShareAnalyzeHandler());
            FileSystemContext = new FileSystemContext(FileSystem, new PrivateFileSystemSelectionService(FileSystem),
                Container?.GetService<IFileSystemViewService>());

            BarFixedOperationService = new PrivateBarFixedOperationService(CommandProvider);
            BarActiveOperationService = new PrivateBarActiveOperationService(CommandProvider);
            ContextMenuOperationService = new PrivateContextMenuOperationService(CommandProvider);
            ItemListOperationService = new PrivateItemListOperationService(CommandProvider);
            FileDefaultOperationService = new PrivateFileDefaultOperationService(CommandProvider);
            FileSystemContext.SelectionService.SelectionChanged += (sender, args) => RefreshOperations();
        }

        /// <summary>
        /// The operation bar: the fixed operations, then those of the selection.
        /// </summary>
        public OperationEntity[] BarOperations { get; private set; }

        /// <summary>
        /// The context menu of the list, for the selection.
        /// </summary>
        public OperationEntity[] ContextMenuOperations { get; private set; }

        public IOperationService BarActiveOperationService { get; }

        public IOperationService BarFixedOperationService { get; }

        public ICommandProvider CommandProvider { get; }

        public IOperationService ContextMenuOperationService { get; }

        public IOperationService FileDefaultOperationService { get; }

        public IFileSystem FileSystem { get; }

        public FileSystemContext FileSystemContext { get; }

        public IOperationService ItemListOperationService { get; }

        /// <summary>
        /// The double-click of a listed item: the default operation of the selection (a folder opens, a file is placed).
        /// </summary>
        public ICommand MouseDoubleClickCommand => _mouseDoubleClickCommand ?? (_mouseDoubleClickCommand = new DelegateCommand(async parameter =>
        {
            try
            {
                await BaseOperationService.ExecuteFirst(FileSystemContext, FileDefaultOperationService);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }));

        /// <summary>
        /// The breadcrumb's up step (run with the file system context): the parent of the current folder.
        /// </summary>
        public CommandEntity NavUpCommand => CommandProvider.GetCommandByKey(PredefinedCommands.NavUp);

        public override string Name { get; } = "Private";

        public override void Refresh()
        {
            Refresh(true);
        }

        /// <summary>
        /// Lists the current directory again; the root directory when none is open yet.
        /// </summary>
        public override async void Refresh(bool force = true)
        {
            try
            {
                if (FileSystemContext.GetCurrentDirectory() == null)
                {
                    await FileSystemContext.OpenRootDirectory();
                }
                else
                {
                    await FileSystemContext.RefreshFileSystem();
                }
                RefreshOperations();
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        /// <summary>
        /// Asks the operation services again for the current directory and selection.
        /// </summary>
        public async void RefreshOperations()
        {
            try
            {
                BarOperations = await BaseOperationService.GetOperations(FileSystemContext, BarFixedOperationService, BarActiveOperationService);
                ContextMenuOperations = await ContextMenuOperationService.GetOperations(FileSystemContext);
                OnPropertyChanged(nameof(BarOperations));
                OnPropertyChanged(nameof(ContextMenuOperations));
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        public override void RefreshToFirstPage()
        {
            Refresh(true);
        }

        /// <summary>
        /// Shows the files uploaded so far: lists the current directory again.
        /// </summary>
        public void RefreshUploading()
        {
            Refresh(true);
        }

        public override void OnLoaded()
        {
            UploadService.UploadChanged += UploadService_UploadChanged;
        }

        public override void OnUnloaded()
        {
            UploadService.UploadChanged -= UploadService_UploadChanged;
        }

        private IUploadService UploadService => Container.GetService<IUploadService>();

        /// <summary>
        /// Each upload that has finished shows in the list.
        /// </summary>
        private async void UploadService_UploadChanged(object sender, GeneralEventArgs<ChangeItem> e)
        {
            try
            {
                if ((await UploadService.GetUpload(e.Argument.Id))?.Status == UploadStatus.Uploaded)
                {
                    TryInvoke(RefreshUploading);
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Opens the directory uploads go into (the root directory of the space).
        /// </summary>
        public async void RefreshToUploadingDir()
        {
            try
            {
                await FileSystemContext.OpenRootDirectory();
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
