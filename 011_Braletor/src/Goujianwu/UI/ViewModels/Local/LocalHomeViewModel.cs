/*
 * Home page of the local space. Its two entry commands open the path given as the command
 * parameter and then send a usage feedback record. The home page owns a lazily created
 * RecentViewModel. It refreshes that model each time it becomes active and re-announces ItemsCount
 * whenever the model reports a refresh. Services are resolved from Container on first use and
 * cached.
 */
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Services;
using System;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    /// <summary>
    /// 私有构件页视图模型
    /// </summary>
    class LocalHomeViewModel : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// Fixed amount added to the recent count in ItemsCount. For example, 3 recent items give
        /// an ItemsCount of 5.
        /// </summary>
        const int EntryItemsCount = 2;

        #endregion Constants

        #region Fields

        IApplicationService _applicationService;

        ICommand _enterFavoritesCommand;

        ICommand _enterProjectsCommand;

        bool _isActivated = false;

        RecentViewModel _recentViewModel = null;

        IViewService _viewService;

        #endregion Fields

        #region Properties

        public IApplicationService ApplicationService => _applicationService ?? (_applicationService = Container.GetService<IApplicationService>());

        /// <summary>
        /// A parameter that is not a non-blank string does nothing. Otherwise the path is shown
        /// first and feedback is sent after it. Both entry commands send the same FeedbackType and
        /// differ only in the Module text.
        /// </summary>
        public ICommand EnterFavoritesCommand => _enterFavoritesCommand ?? (_enterFavoritesCommand = new DelegateCommand(parameter =>
        {
            if (parameter is string path && !string.IsNullOrWhiteSpace(path))
            {
                ViewService.ShowPath($"{path.ToString()}");
                Feedback(new FeedbackEntity { Type = FeedbackType.UI_LOAD_LOCALSPACE_FAVORITE, Module = "私有构件_本地构件:载入构件目录" });
            }
        }));

        public ICommand EnterProjectsCommand => _enterProjectsCommand ?? (_enterProjectsCommand = new DelegateCommand(parameter =>
        {
            if (parameter is string path && !string.IsNullOrWhiteSpace(path))
            {
                ViewService.ShowPath($"{path.ToString()}");
                Feedback(new FeedbackEntity { Type = FeedbackType.UI_LOAD_LOCALSPACE_FAVORITE, Module = "私有构件_本地构件:项目已载入构件目录" });
            }
        }));

        public virtual bool IsActivated
        {
            get { return _isActivated; }
            set
            {
                if (_isActivated == value) return;

                _isActivated = value;
                // Only the change to true refreshes the recent list. Deactivating does not refresh
                // it.
                if (_isActivated) RecentViewModel?.Refresh();

                OnPropertyChanged(nameof(IsActivated));
            }
        }

        /// <summary>
        /// Reading this creates the RecentViewModel through its getter if it does not exist yet.
        /// </summary>
        public int ItemsCount => EntryItemsCount + RecentViewModel.ItemsCount;

        public override string Name { get; } = "home";

        public RecentViewModel RecentViewModel
        {
            get
            {
                if (_recentViewModel == null)
                {
                    // The handler is attached once, when the model is created, so every later
                    // refresh raises ItemsCount.
                    _recentViewModel = new RecentViewModel(this);
                    _recentViewModel.RecentRefreshed += _recentViewModel_RecentRefreshed;
                }
                return _recentViewModel;
            }
        }

        private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        #endregion Properties

        #region Methods

        private void _recentViewModel_RecentRefreshed(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(ItemsCount));
        }

        /// <summary>
        /// Fire-and-forget, so the commands do not wait for the feedback call to complete.
        /// </summary>
        private async void Feedback(FeedbackEntity feedbackEntity)
        {
            await ApplicationService.Feedback(feedbackEntity);
        }

        #endregion Methods
    }
}
