/*
 * Lists recently used contents as facades for the local home view. The recent content service is
 * resolved on first use and subscribed to RecentContentChanged at that moment, so each later
 * change the service reports calls Refresh again. Refresh loads the entries with a fresh criteria
 * object inside RunWithLoading and wraps each entry in a RecentContentEntityFacade. It then raises
 * changes for ItemsCount and HasItems and fires RecentRefreshed. The list is never edited here; it
 * is only replaced through Refresh.
 */
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Properties;
using Braletor.Goujianwu.UI.ViewModels;
using Braletor.Goujianwu.UI.ViewModels.Local;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    class RecentViewModel : BaseViewModel, IDisposable
    {
        #region Constructors
        public RecentViewModel(LocalHomeViewModel parent)
        {
            Parent = parent;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Each lock guards only the read and write of its own list reference; the items inside a
        /// list are not protected.
        /// </summary>
        readonly object _itemLocker = new object();
        IRecentContentService _recentContentService;
        List<RecentContentEntityFacade> _recentItems;
        ICommand _removeItemCommand;
        readonly object _selectedItemLocker = new object();
        List<RecentContentEntityFacade> _selectedItems;
        #endregion

        #region Properties
        public bool HasItems => ItemsCount > 0;

        public int ItemsCount
        {
            // A null list counts as zero, so HasItems is false both before the first load and
            // after a load that returned null.
            get { return RecentItems?.Count ?? 0; }
        }

        public override String Name
        {
            get { return "recent"; }
        }

        public List<RecentContentEntityFacade> RecentItems
        {
            get
            {
                lock (_itemLocker)
                {
                    return _recentItems;
                }
            }
            // The change notification is raised outside the lock, after the reference has been
            // stored.
            set
            {
                lock (_itemLocker)
                {
                    _recentItems = value;
                }
                OnPropertyChanged();
            }
        }

        public ICommand RemoveItemCommand
        {
            get
            {
                // Parameters that are not RecentContentEntityFacade are ignored. Failures from the
                // service go to Error, because an exception thrown inside the async lambda would
                // otherwise escape unobserved.
                return _removeItemCommand ?? (_removeItemCommand = new DelegateCommand(async (parameter) =>
                {
                    try
                    {
                        if (parameter is RecentContentEntityFacade facade)
                        {
                            await RecentContentService.RemoveContent(facade.Model);
                        }
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                    }
                }));
            }
        }
        public List<RecentContentEntityFacade> SelectedItems
        {
            get
            {
                lock (_selectedItemLocker)
                {
                    return _selectedItems;
                }
            }
            set
            {
                lock (_selectedItemLocker)
                {
                    _selectedItems = value;
                }
                OnPropertyChanged();
            }
        }

        LocalHomeViewModel Parent { get; }

        IRecentContentService RecentContentService
        {
            get
            {
                // The handler is attached once, together with the first creation of the service.
                // If GetService returns null, the attach throws a NullReferenceException, and a
                // later read tries again.
                if (_recentContentService == null)
                {
                    _recentContentService = Container.GetService<IRecentContentService>();
                    _recentContentService.RecentContentChanged += _recentContentService_RecentContentChanged;
                }
                return _recentContentService;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Empties the current list object in place, but the reference stays set and no change
        /// notification is raised.
        /// </summary>
        public void Dispose()
        {
            RecentItems?.Clear();
        }

        #endregion

        #region Event
        public event EventHandler RecentRefreshed;

        /// <summary>
        /// ItemsCount and HasItems are computed from RecentItems, so they are notified here by hand
        /// once the new list has been assigned.
        /// </summary>
        public override async void Refresh()
        {
            await RefreshItemsList();
            OnPropertyChanged("ItemsCount");
            OnPropertyChanged("HasItems");
            OnRecentRefreshed();
        }

        void _recentContentService_RecentContentChanged(object sender, EventArgs e)
        {
            Refresh();
        }
        void OnRecentRefreshed()
        {
            // Passes null as the event arguments.
            RecentRefreshed?.Invoke(this, null);
        }
        #endregion

        async Task RefreshItemsList()
        {
            try
            {
                await RunWithLoading(async () =>
                {
                    var recentEntities = await RecentContentService.GetContents(new ListRecentContentCriteriaEntity());
                    // If GetContents returns null, RecentItems becomes null and ItemsCount reads
                    // 0.
                    RecentItems = recentEntities?.Select(entity => new RecentContentEntityFacade(entity)).ToList();
                });
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }
    }
}
