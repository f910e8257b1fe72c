/*
 * Supplies the recent-family gallery for the add-in's own ribbon tab. The base view model builds
 * the gallery, and this subclass only names its tab, panel and gallery and, once the gallery
 * exists, moves that panel ahead of the product panel on the same tab.
 */
using Autodesk.Windows;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Attributes;

namespace Braletor.RalreNix.Recent
{
    [ServiceImplementation(typeof(MainRecentFamilyViewModel))]
    internal class MainRecentFamilyViewModel : RecentFamilyViewModel
    {
        private IRibbonFactory _ribbonFactory;

        private IRibbonFactory RibbonFactory
        {
            // Resolved from the container on first use and then cached in the field.
            get { return _ribbonFactory ?? (_ribbonFactory = Container.GetService<IRibbonFactory>()); }
        }

        protected override RibbonGallery CreateGallery()
        {
            var gallery = base.CreateGallery();

            // Runs after base.CreateGallery, so the panel is looked up only once the base has
            // built it, and then it is reordered by its source name.
            var panel = RibbonFactory.FindPanel(Constants.TabName, Constants.RecentFamilyPanelName, false);
            RibbonFactory.MovePanelBefore(panel.Source.Name, Constants.TabName, Constants.ProductPanelName);

            return gallery;
        }

        protected override string GetGalleryName()
        {
            return Constants.RecentFamilyGalleryName;
        }

        protected override string GetPanelName()
        {
            return Constants.RecentFamilyPanelName;
        }

        protected override string GetTabName()
        {
            return Constants.TabName;
        }

    }
}
