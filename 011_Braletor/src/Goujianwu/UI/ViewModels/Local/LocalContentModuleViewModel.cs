/*
 * Abstract base for a local module that shows a file-system listing. It holds the operation
 * services that supply its bar, context menu, breadcrumb and double-click actions, and turns them
 * into arrays for binding. A subclass assigns the services and then calls FollowOperationsOf with
 * its context. From then on, any change to the context's items or selection, or any
 * RefreshRequired from a service, rebuilds all three arrays. The view pushes list selection
 * through ChangeSelection, which updates the context and so leads to a rebuild. Refresh only bumps
 * RefreshTrigger, and only while the module is active.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Braletor.Goujianwu.Tools.MVVM;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using IFileSystem = Braletor.Goujianwu.UI.FileSystem.Interfaces.IFileSystem;
using IOperationService = Braletor.Goujianwu.UI.FileSystem.Interfaces.IOperationService;

using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    public abstract class LocalContentModuleViewModel : LocalContentBaseModuleViewModel, IRefreshable
    {
        IOperationService _barActiveOperationService;
        IOperationService _barFixedOperationService;
        ICommandProvider _commandProvider;
        IOperationService _contextMenuOperationService;
        OperationEntity _emptyRootOperation;
        IOperationService _fileDefaultOperationService;
        IFileSystem _fileSystem;
        IFileSystemViewService _fileSystemViewService;
        IOperationService _itemListOperationService;
        IOperationService _navigationOperationService;
        /// <summary>
        /// Incremented by Refresh; bound views can watch it to reload.
        /// </summary>
        int _refreshTrigger;
        IOperationService _breadCrumbFixedOperationService;
        /// <summary>
        /// Set by FollowOperationsOf and null until then; the double-click command,
        /// RebuildOperations and ChangeSelection all read it.
        /// </summary>
        FileSystemContext _followedContext;
        ICommand _mouseDoubleClickCommand;

        protected LocalContentModuleViewModel(string name, string title, LocalContentModuleType type) : base(name, title, type)
        {
        }
       /// <summary>
        /// 当item处于活动状态时， 操作的集合
        /// </summary>
        public IOperationService BarActiveOperationService
        {
            get
            {
                return _barActiveOperationService;
            }

            set
            {
                _barActiveOperationService = value;
                OnPropertyChanged(nameof(BarActiveOperationService));
            }
        }
        
        /// <summary>
        /// 底部bar上固定操作的集合
        /// </summary>
        public IOperationService BarFixedOperationService
        {
            get { return _barFixedOperationService; }
            set
            {
                _barFixedOperationService = value;
                OnPropertyChanged(nameof(BarFixedOperationService));
            }
        }

        public ICommandProvider CommandProvider
        {
            get
            {
                // A default CommandProvider is created on first read if none was assigned.
                return _commandProvider ??
                    (_commandProvider = new CommandProvider());
            }
            set
            {
                _commandProvider = value;
                OnPropertyChanged(nameof(CommandProvider));
            }
        }

        /// <summary>
        /// 右键操作的集合
        /// </summary>
        public IOperationService ContextMenuOperationService
        {
            get
            {
                return _contextMenuOperationService;
            }

            set
            {
                _contextMenuOperationService = value;
                OnPropertyChanged(nameof(ContextMenuOperationService));
            }
        }

        /// <summary>
        /// 显示为空时的根操作
        /// </summary>
        public OperationEntity EmptyRootOperation
        {
            get
            {
                return _emptyRootOperation;
            }

            set
            {
                _emptyRootOperation = value;
                OnPropertyChanged(nameof(EmptyRootOperation));
            }
        }

        /// <summary>
        /// 图标双击行为， 列表项双击行为
        /// </summary>
        public IOperationService FileDefaultOperationService
        {
            get
            {
                return _fileDefaultOperationService;
            }

            set
            {
                _fileDefaultOperationService = value;
                OnPropertyChanged(nameof(FileDefaultOperationService));
            }
        }

        public IOperationService BreadCrumbFixedOperationService
        {
            get { return _breadCrumbFixedOperationService; }
            set
            {
                _breadCrumbFixedOperationService = value;
                OnPropertyChanged(nameof(BreadCrumbFixedOperationService));
            }
        }

        /// <summary>
        /// 文件系统的接口
        /// </summary>
        public IFileSystem FileSystem
        {
            get
            {
                return _fileSystem;
            }

            set
            {
                _fileSystem = value;
                OnPropertyChanged(nameof(FileSystem));
            }
        }
        public IFileSystemViewService FileSystemViewService
        {
            get
            {
                // Resolved from the container on first read and cached; there is no setter.
                return _fileSystemViewService ?? (_fileSystemViewService = Container.GetService<IFileSystemViewService>());
            }
        }

        /// <summary>
        /// 列表项的click操作集合
        /// </summary>
        public IOperationService ItemListOperationService
        {
            get
            {
                return _itemListOperationService;
            }

            set
            {
                _itemListOperationService = value;
                OnPropertyChanged(nameof(ItemListOperationService));
            }
        }

        /// <summary>
        /// 导航按钮栏的操作
        /// </summary>
        public IOperationService NavigationOperationService
        {
            get
            {
                return _navigationOperationService;
            }

            set
            {
                _navigationOperationService = value;
                OnPropertyChanged(nameof(NavigationOperationService));
            }
        }

        /// <summary>
        /// Defaults to int.MaxValue, the largest page size an int can hold.
        /// </summary>
        int _pageSize = int.MaxValue;
        public int PageSize
        {
            get
            {
                return _pageSize;
            }

            set
            {
                _pageSize = value;
                OnPropertyChanged(nameof(PageSize));
            }
        }

        /// <summary>
        /// 刷新触发器
        /// </summary>
        public int RefreshTrigger
        {
            get
            {
                return _refreshTrigger;
            }

            set
            {
                _refreshTrigger = value;
                OnPropertyChanged(nameof(RefreshTrigger));
            }
        }

        public override void Refresh()
        {
            if (IsActivated)
            {
                // An inactive module ignores Refresh; each active refresh changes the value (0 to
                // 1, 1 to 2), so PropertyChanged always carries a new number.
                RefreshTrigger++;
            }
        }

        /// <summary>
        /// The interface's force flag is ignored; both refresh paths behave the same.
        /// </summary>
        void IRefreshable.Refresh(bool force) => Refresh();

        /// <summary>
        /// The operation bar: the fixed operations, those of the list (the favourites' add folder), then
        /// those of the selection.
        /// </summary>
        public OperationEntity[] BarOperations { get; private set; }

        /// <summary>
        /// The context menu of the list, for the selection.
        /// </summary>
        public OperationEntity[] ContextMenuOperations { get; private set; }

        /// <summary>
        /// The breadcrumb: the navigation's up step, then the fixed steps (the local home, the project pool).
        /// </summary>
        public OperationEntity[] BreadCrumbOperations { get; private set; }

        /// <summary>
        /// The double-click of a listed item: the default operation of the selection (a folder opens, a family
        /// is placed).
        /// </summary>
        public ICommand MouseDoubleClickCommand => _mouseDoubleClickCommand ?? (_mouseDoubleClickCommand = new DelegateCommand(async parameter =>
        {
            try
            {
                // Runs the first operation the default service offers for the context's current
                // selection; exceptions go to Error rather than escaping the async lambda.
                await BaseOperationService.ExecuteFirst(_followedContext, FileDefaultOperationService);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }));

        /// <summary>
        /// Keeps the bar, the context menu and the breadcrumb those of the context's listing and selection, and
        /// rebuilds them on the view's thread when a service they come from asks for it (the active project
        /// changed, a project was opened or closed).
        /// </summary>
        protected void FollowOperationsOf(FileSystemContext context)
        {
            _followedContext = context;
            // Only changes to Items or SelectedItems trigger a rebuild; other context properties
            // are ignored.
            context.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(context.Items) || e.PropertyName == nameof(context.SelectedItems)) RebuildOperations();
            };
            // The services are read at call time, so only those assigned and non-null before this
            // call get a subscription; a service set later never triggers a rebuild.
            foreach (var service in new[] { BarFixedOperationService, ItemListOperationService, BarActiveOperationService, ContextMenuOperationService, NavigationOperationService, BreadCrumbFixedOperationService }.Where(service => service != null))
            {
                // Service requests go through TryInvoke, while context changes call
                // RebuildOperations directly.
                service.RefreshRequired += (sender, e) => TryInvoke(RebuildOperations);
            }
        }

        private async void RebuildOperations()
        {
            // The context is read once so all three lookups use the same one.
            var context = _followedContext;
            try
            {
                // The bar joins fixed, list and active operations in that order. The three arrays
                // are awaited one after another, and none is announced until all three are set. If
                // a later lookup throws, earlier arrays stay assigned but unannounced.
                BarOperations = await BaseOperationService.GetOperations(context, BarFixedOperationService, ItemListOperationService, BarActiveOperationService);
                ContextMenuOperations = await BaseOperationService.GetOperations(context, ContextMenuOperationService);
                BreadCrumbOperations = await BaseOperationService.GetOperations(context, NavigationOperationService, BreadCrumbFixedOperationService);
                OnPropertyChanged(nameof(BarOperations));
                OnPropertyChanged(nameof(ContextMenuOperations));
                OnPropertyChanged(nameof(BreadCrumbOperations));
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Hands the list's selection to the followed context, whose selection picks the operations.
        /// </summary>
        public async void ChangeSelection(IEnumerable removedItems, IEnumerable addedItems)
        {
            try
            {
                // Removals are applied before additions; items that are not FileSystemItem are
                // skipped.
                foreach (var item in removedItems.OfType<FileSystemItem>())
                    await _followedContext.Deselect(item);
                foreach (var item in addedItems.OfType<FileSystemItem>())
                    await _followedContext.Select(item, true);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        public override void RefreshToFirstPage()
        {
            // This class keeps no paging state, so returning to the first page is a plain Refresh.
            Refresh();
        }
    }
}
