using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Views.Brand;

namespace Braletor.Goujianwu.UI.ViewModels.Brand
{
    /// <summary>
    /// Host view model that owns the brand list. It creates a new BrandsViewModel when initialised.
    /// </summary>
    [TargetView(typeof(BrandCarrierView))]
    internal class BrandCarrierViewModel : BaseViewModel
    {
        private BrandsViewModel _brandsViewModel;
        public BrandsViewModel BrandsViewModel
        {
            get => _brandsViewModel;
            set
            {
                _brandsViewModel = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The brand opened in the list, the carrier's second page ("/public/brand/content").
        /// </summary>
        public BrandContentViewModel BrandContentViewModel => this.BrandsViewModel?.CurrentBrandViewModel;

        public override string Name { get; } = nameof(BrandCarrierViewModel);

        public override void OnInitialized()
        {
            // Each initialisation creates a new list. Loading happens only through that model's
            // Refresh.
            this.BrandsViewModel = new BrandsViewModel();
        }

        public override void Refresh()
        {
            // With neither the list nor a brand activated (the 品牌 tab clicked, "/public/brand"), the list
            // is shown, so the carrier never shows an empty page.
            if (!this.BrandsViewModel.IsActivated && this.BrandContentViewModel?.IsActivated != true)
            {
                this.BrandsViewModel.IsActivated = true;
            }
        }
    }
}
