/*
 * Base class for list pages that filter a FamilyListModel by page, keyword, page size, parametric
 * flag, app version, category and sort order. Each setter stores its value in the model (inside
 * MutateModel) or in a field, raises a property change and calls FireOnFilterChanged.
 * FireOnFilterChanged forwards to the overridable OnFilterChanged unless IsHoldingFire is set.
 * HoldFire sets that flag while a handler runs, so several filter writes in a row do not each
 * reach OnFilterChanged. OnModelSwitched re-announces the model-backed properties after a model
 * swap.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Properties;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Models;

namespace Braletor.Goujianwu.UI.ViewModels
{
    public abstract class FilterViewModel : SwitchableViewModel<FamilyListModel>
    {
        /// <summary>
        /// Items per page; defaults to 30 and is kept in this view model, not in the model.
        /// </summary>
        private int _pageCapacity = 30;

        private string _keyword;

        private string _revitVersion;

        private IRuntime _runtime;

        public int CurrentPage
        {
            get
            {
                // Falls back to page 1 when there is no model or no page.
                return Model?.Page?.CurrentPage ?? 1;
            }
            set
            {
                MutateModel(() =>
                {
                    // Without a page object the value is dropped, but both notifications still
                    // fire.
                    if (Model?.Page != null)
                    {
                        Model.Page.CurrentPage = value;
                    }
                    OnPropertyChanged();
                    FireOnFilterChanged(nameof(CurrentPage));
                });
            }
        }

        public string Keyword
        {
            get
            {
                return _keyword;
            }
            set
            {
                _keyword = value;
                // The model is reset to page 1 and ParametricOnly is cleared before the change is
                // announced, so a reload reads the reset filter.
                MutateModel(() =>
                {
                    if (Model == null) return;
                    Model.ParametricOnly = false;
                    if (Model.Page != null) Model.Page.CurrentPage = 1;
                });
                // Fired even when Model is null, because the keyword itself lives in the field,
                // not in the model.
                FireOnFilterChanged(nameof(Keyword));
                OnPropertyChanged();
            }
        }

        public int PageCapacity
        {
            get
            {
                return _pageCapacity;
            }
            set
            {
                _pageCapacity = value;
                OnPropertyChanged();
                FireOnFilterChanged(nameof(PageCapacity));
            }
        }

        public bool ParametricOnly
        {
            get
            {
                return Model?.ParametricOnly ?? false;
            }
            set
            {
                MutateModel(() =>
                {
                    Model.ParametricOnly = value;
                    // Changing the parametric flag restarts at page 1, as a new keyword or
                    // category does; Model and its Page must be non-null here.
                    Model.Page.CurrentPage = 1;
                    OnPropertyChanged();
                    FireOnFilterChanged(nameof(ParametricOnly));
                });
            }
        }

        public string RevitVersion
        {
            get
            {
                // The host version is read lazily from IRuntime whenever the cached value is
                // blank; a non-blank value set later is returned instead.
                if (!string.IsNullOrWhiteSpace(_revitVersion)) return _revitVersion;
                _revitVersion = Runtime.GetAppVersion();
                return _revitVersion;
            }
            set
            {
                _revitVersion = value;
                OnPropertyChanged();
                FireOnFilterChanged(nameof(RevitVersion));
            }
        }

        public CategoryFacade SelectedCategory
        {
            // With no explicit selection the root category stands in, so bindings see a category
            // as soon as a model exists.
            get { return Model?.SelectedCategory ?? Model?.RootCategory; }
            set
            {
                MutateModel(() =>
                {
                    Model.SelectedCategory = value;
                    Model.Page.CurrentPage = 1;
                    OnPropertyChanged();
                    // CurrentPage is announced too, because the page was reset to 1 without going
                    // through its setter.
                    OnPropertyChanged(nameof(CurrentPage));
                    FireOnFilterChanged(nameof(SelectedCategory));
                });
            }
        }

        public SortType Sort
        {
            get
            {
                // With no model the enum value 0 is returned.
                return Model?.Sort ?? 0;
            }
            set
            {
                MutateModel(() =>
                {
                    Model.Sort = value;
                    OnPropertyChanged();
                    FireOnFilterChanged(nameof(Sort));
                });
            }
        }

        protected bool IsHoldingFire { get; set; }

        protected IRuntime Runtime => _runtime ?? (_runtime = Container.GetService<IRuntime>());

        /// <summary>
        /// Requires a model; yields null when no category is selected.
        /// </summary>
        protected string Subject => Model.SelectedCategory?.SelectedSubject;

        /// <summary>
        /// Exceptions from the handler are logged through Error and not rethrown, and the flag is
        /// cleared afterwards. The flag is a single bool, so a nested HoldFire that finishes clears
        /// it while the outer handler is still running.
        /// </summary>
        protected async Task HoldFire([NotNull] Func<Task> handler)
        {
            IsHoldingFire = true;
            try
            {
                await handler();
            }
            catch (Exception e)
            {
                Error(e);
            }
            IsHoldingFire = false;
        }

        protected void HoldFire([NotNull] Action handler)
        {
            IsHoldingFire = true;
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Error(e);
            }
            IsHoldingFire = false;
        }

        /// <summary>
        /// Receives the name of the filter property that changed; does nothing unless overridden.
        /// </summary>
        protected virtual void OnFilterChanged(string filterName)
        {
        }

        /// <summary>
        /// Keyword, PageCapacity and RevitVersion are not re-announced because they live in this
        /// view model rather than in the model.
        /// </summary>
        protected override void OnModelSwitched()
        {
            OnPropertyChanged(nameof(CurrentPage));
            OnPropertyChanged(nameof(SelectedCategory));
            OnPropertyChanged(nameof(ParametricOnly));
            OnPropertyChanged(nameof(Sort));
        }

        private void FireOnFilterChanged(string filterName)
        {
            if (IsHoldingFire) return;
            OnFilterChanged(filterName);
        }
    }
}
