/*
 * Shows the favorites folder tree as a browsable file system. The constructor builds one favorites
 * file system and a context over it. It registers named commands and their post-execution handlers
 * on a single CommandProvider. It then hands that provider to every toolbar, menu, list,
 * breadcrumb and navigation service, and finally starts following the context's operations. Each
 * time IsActivated changes value, the view asks the file system for its root and moves the context
 * there.
 */
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.CommandHandlers.Favorite;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.UI.Properties;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Services.FileSystems;
using Braletor.Goujianwu.UI.Services.Favorite;
using System;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    /// <summary>
    /// 收藏夹内容模块视图模型
    /// </summary>
    public class FavoriteContentModuleViewModel : LocalContentModuleViewModel
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">名称</param>
        internal FavoriteContentModuleViewModel(string name) : base(name, "本地磁盘构件", LocalContentModuleType.Favorite)
        {
            //为本视图模型注册文件系统
            FileSystem = new FavoriteFileSystem();
            // The context wraps the same FileSystem instance, so RefreshToRootDirectory can read
            // the root from FileSystem and then navigate through the context.
            FileSystemContext = new FileSystemContext(FileSystem);

            //构建命令提供器
            CommandProvider = new CommandProvider()
                .RegisterCommand<FavoriteRevealItemCommand>("RevealItemCommand")
                .RegisterCommand<FavoriteMakeDirectoryCommand>(PredefinedCommands.MakeDirectory)
                .RegisterCommand<FavoriteDeleteDirectoryCommand>(PredefinedCommands.Delete)
                .RegisterCommand<FavoriteLocateItemCommand>("LocateItemCommand")
                .RegisterCommand<FavoriteNavUpCommand>(PredefinedCommands.NavUp)
                .RegisterCommandExecutedHandler("RevealItemCommand", new FavoriteRevealItemAnalyzeHandler())
                .RegisterCommandExecutedHandler(PredefinedCommands.Delete.Name(), new FavoriteDeleteAnalyzeHandler())
                .RegisterCommandExecutedHandler(PredefinedCommands.MakeDirectory.Name(), new FavoriteMakeDirectoryAnalyzeHandler())
                .RegisterCommandExecutedHandler("LocateItemCommand", new FavoriteLocateDirectoryAnalyzeHandler())
                .RegisterCommandExecutedHandler(PredefinedCommands.Search.Name(), new FavoriteSearchAnalyzeHandler())
                .RegisterCommandExecutedHandler(PredefinedCommands.Open.Name(), new FavoriteOpenDirectoryAnalyzeHandler());

            //构建激活态标签状态
            Icons = new IconState(Resources.icon_catalog_24_fa5a5a.AsImageSource(96, 96)) { Active = Resources.icon_catalog_24_fa5a5a.AsImageSource(96, 96) };

            //实例化各类操作服务
            BarFixedOperationService = new FavoriteBarFixedOperationService(CommandProvider);
            // All of these services receive the one CommandProvider built above, so the commands
            // and handlers registered there are what they share.
            BarActiveOperationService = new FavoriteBarActiveOperationService(CommandProvider);
            ContextMenuOperationService = new FavoriteContextMenuOperationService(CommandProvider);
            FileDefaultOperationService = new FileDefaultOperationService(CommandProvider);
            ItemListOperationService = new FavoriteItemListOperationService(CommandProvider);

            // 此处为初始化简洁版本的面包屑操作服务
            BreadCrumbFixedOperationService = new FavoriteContentBreadCrumbFixedOperationService(CommandProvider);
            NavigationOperationService = new FavoriteNavigationOperationService(CommandProvider);
            // Runs last, after every service is set. The cast holds because FileSystemContext was
            // just assigned a FileSystemContext two steps earlier.
            FollowOperationsOf((FileSystemContext)FileSystemContext);
        }

        #endregion 构造函数

        #region Fields

        /// <summary>
        /// The context over the module's file system, made with it; while null, activation does
        /// not navigate back to the root.
        /// </summary>
        IFileSystemContext _fileSystemContext;

        /// <summary>
        /// Backing value for the overridden IsActivated. It starts false, so the first set to true
        /// counts as a change and navigates to the root.
        /// </summary>
        bool _isFavoriteActivated;

        #endregion Fields

        #region Properties

        /// <summary>
        /// 文件系统上下文
        /// </summary>
        public IFileSystemContext FileSystemContext
        {
            get { return _fileSystemContext; }
            set
            {
                _fileSystemContext = value;
                OnPropertyChanged(nameof(FileSystemContext));
            }
        }

        /// <summary>
        /// 是否已激活
        /// </summary>
        public override bool IsActivated
        {
            get { return _isFavoriteActivated; }
            set
            {
                // Setting the same value returns here, so repeated sets neither navigate again nor
                // notify.
                if (_isFavoriteActivated == value) return;

                _isFavoriteActivated = value;
                // Called on every change, including a change to false, so deactivation also
                // navigates to the root. The method is async void and returns at its first await,
                // so the notification below is raised before navigation finishes.
                RefreshToRootDirectory();
                OnPropertyChanged(nameof(IsActivated));
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// 激活后需要刷新至根目录
        /// </summary>
        private async void RefreshToRootDirectory()
        {
            try
            {
                if (FileSystemContext != null)
                {
                    var rootDirectory = await FileSystem.GetRootDirectory();
                    // Only a Success result whose Data is a DirectoryItem moves the context. Any
                    // other result or payload leaves the current directory as it was, without
                    // logging.
                    if (rootDirectory.Result == Tools.Basic.Result.Success)
                        if (rootDirectory.Data is DirectoryItem rDir) await FileSystemContext.ChangeDirectory(rDir);
                }
            }
            catch(Exception ex)
            {
                // The method is async void, so an exception here cannot reach the setter that
                // started it. It is logged with its full text and not rethrown.
                Error($"error on refreshing to root directory when opening favorite entry. {ex}");
            }
        }
        #endregion Methods
    }
}
