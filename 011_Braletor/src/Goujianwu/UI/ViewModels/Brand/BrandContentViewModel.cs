/*
 * Wraps one brand and, on refresh, fetches the first page of up to 30 content entries for the
 * brand's code from the brand service, wrapping each entry in a ContentEntityFacade for binding.
 * The fetch runs inside RunWithLoading, so IsLoading stays set while the request is pending.
 * Failures go to Error and are not rethrown, so a failed load leaves Contents as it was.
 * ItemsCount takes the result's TotalCount rather than the length of Contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braletor.Goujianwu.Core.Entities.Brand;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModels.Brand
{
    /// <summary>
    /// The content of one brand, loaded from the brand service when the brand's page is shown.
    /// </summary>
    internal class BrandContentViewModel : BaseViewModel, IRefreshable
    {
        /// <summary>
        /// Null until the first successful load; Refresh(false) uses this null to decide whether to
        /// fetch.
        /// </summary>
        private List<ContentEntityFacade> _contents;
        private int _itemsCount;
        private bool _isActivated;

        public BrandContentViewModel(IBrand brand)
        {
            Brand = new BrandViewModel(brand);
        }

        public BrandViewModel Brand { get; }

        public List<ContentEntityFacade> Contents
        {
            get => _contents;
            private set
            {
                _contents = value;
                OnPropertyChanged();
            }
        }

        public bool IsActivated
        {
            get => _isActivated;
            set
            {
                _isActivated = value;
                OnPropertyChanged();
            }
        }

        public int ItemsCount
        {
            get => _itemsCount;
            private set
            {
                _itemsCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The segment of the path "/public/brand/content" that shows this page.
        /// </summary>
        public override string Name { get; } = "content";

        /// <summary>
        /// Resolved from the container on every access, not cached.
        /// </summary>
        private IBrandService BrandService => Container.GetService<IBrandService>();

        /// <summary>
        /// Loads the brand's content once; a forced refresh loads it again.
        /// </summary>
        public override async void Refresh(bool force = true)
        {
            // A non-forced refresh after a successful load makes no request. Contents is only
            // assigned on success, so after a first load that failed it is still null and the next
            // non-forced refresh tries again.
            if (!force && Contents != null)
            {
                return;
            }

            await RunWithLoading(async () =>
            {
                try
                {
                    var code = Brand.Code;
                    // Always page 1 with capacity 30; this view model never requests further
                    // pages.
                    var contents = await BrandService.GetContentByBrand(code, new ListBrandContentsCriteriaEntity(code) { Page = 1, PageCapacity = 30 });
                    Contents = contents.Select(content => new ContentEntityFacade(content)).ToList();
                    // Comes from the result's TotalCount, not from Contents, so it can differ from
                    // the at most 30 entries shown.
                    ItemsCount = contents.TotalCount;
                }
                catch (Exception e)
                {
                    // Caught here because Refresh is async void: its caller cannot await it, so an
                    // exception escaping the lambda could not be handled there.
                    Error(e);
                }
            });
        }
    }
}
