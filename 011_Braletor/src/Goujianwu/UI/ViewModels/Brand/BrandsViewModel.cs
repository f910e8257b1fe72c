/*
 * Backs the brand list page. Refresh loads every brand from the brand service and groups them by
 * the upper-cased first character of Code into sorted BrandGroups. ViewBrandCommand opens a brand
 * by setting CurrentBrandViewModel and asking the view service to show the content path.
 * ScrollToGroupCommand only records the chosen group in CurrentGroup for the view to react to.
 * Services are looked up from the container on each use, not cached.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.ViewModels.Brand
{
    internal class BrandsViewModel : BaseViewModel
    {
        private BrandGroupViewModel[] _brandGroups;
        private BrandContentViewModel _currentBrandViewModel;
        private BrandGroupViewModel _currentGroup;
        private bool _isActivated;

        /// <summary>
        /// The segment of the path "/public/brand/brands" that shows this page.
        /// </summary>
        public override string Name { get; } = "brands";

        public BrandsViewModel()
        {
            // The content view model is set before ShowPath so the content page finds
            // CurrentBrandViewModel already filled when it is shown. A parameter that is not an
            // IBrand is ignored.
            this.ViewBrandCommand = new DelegateCommand(parameter =>
            {
                if (parameter is IBrand brand)
                {
                    this.CurrentBrandViewModel = new BrandContentViewModel(brand);
                    this.ViewService.ShowPath("/public/brand/content");
                }
            });

            // Only updates CurrentGroup; the actual scrolling is left to whatever observes that
            // property.
            this.ScrollToGroupCommand = new DelegateCommand(parameter =>
            {
                if (parameter is BrandGroupViewModel brandGroup)
                {
                    this.CurrentGroup = brandGroup;
                }
            });
        }

        public BrandGroupViewModel[] BrandGroups
        {
            get => _brandGroups;
            set
            {
                _brandGroups = value;
                this.OnPropertyChanged();
            }
        }

        public BrandContentViewModel CurrentBrandViewModel
        {
            get => _currentBrandViewModel;
            set
            {
                _currentBrandViewModel = value;
                this.OnPropertyChanged();
            }
        }

        public BrandGroupViewModel CurrentGroup
        {
            get => _currentGroup;
            set
            {
                _currentGroup = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsActivated
        {
            get => _isActivated;
            set
            {
                _isActivated = value;
                this.OnPropertyChanged();
            }
        }

        public ICommand ScrollToGroupCommand { get; set; }

        public ICommand ViewBrandCommand { get; set; }

        private IAnalyzeService AnalyzeService => this.Container.GetService<IAnalyzeService>();
        private IBrandService BrandService => this.Container.GetService<IBrandService>();
        private IViewService ViewService => this.Container.GetService<IViewService>();

        /// <summary>
        /// With force false nothing is reloaded, so the existing groups are kept.
        /// </summary>
        public override void Refresh(bool force = true)
        {
            if (force)
            {
                this.RefreshBrands();
            }
        }

        /// <summary>
        /// async void, so the caller returns before loading finishes. Failures are caught inside
        /// and passed to Error, and BrandGroups then keeps its previous value.
        /// </summary>
        private async void RefreshBrands()
        {
            await this.RunWithLoading(async () =>
            {
                try
                {
                    var brands = await this.BrandService.GetBrands();
                    // Groups by the first character of Code, upper-cased. For example, codes
                    // "abc", "Apex" and "bolt" give keys "A" with two brands and "B" with one. The
                    // groups are then ordered by their Name.
                    this.BrandGroups = brands.Aggregate(new Dictionary<string, List<IBrand>>(), (acc, brand) =>
                    {
                        // An empty Code makes Substring throw, which the catch below reports. In
                        // that case no groups are assigned.
                        var partitionIndex = brand.Code.Substring(0, 1).ToUpper();
                        if (!acc.ContainsKey(partitionIndex))
                        {
                            acc.Add(partitionIndex, new List<IBrand>());
                        }

                        acc[partitionIndex].Add(brand);
                        return acc;
                    }).Select(kp => new BrandGroupViewModel(kp.Value.ToArray(), kp.Key))
                    .OrderBy(g => g.Name)
                    .ToArray();

                    // Tracked only after the groups were built successfully, because an exception
                    // skips this line.
                    this.AnalyzeService.Track("visitBrandList");
                }
                catch (Exception e)
                {
                    this.Error(e);
                }
            });
        }
    }
}
