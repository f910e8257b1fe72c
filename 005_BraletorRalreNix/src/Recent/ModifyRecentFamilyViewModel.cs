/*
 * Supplies a recent-family gallery on Revit's Modify tab whose items are filtered by the category
 * of the family symbol being placed. Init subscribes to the placing monitor. A placement sets the
 * category id, and leaving placing mode sets it back to -1. Each change queues RefreshItems on the
 * dispatcher, and Configure copies the current id into the listing criteria.
 */
using System;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Attributes;

namespace Braletor.RalreNix.Recent
{
    [ServiceImplementation(typeof(ModifyRecentFamilyViewModel))]
    internal class ModifyRecentFamilyViewModel : RecentFamilyViewModel
    {
        private IDispatcherService _dispatcherService;
        private IFamilyPlacingMonitorService _familyPlacingMonitorService;

        private IDispatcherService DispatcherService
        {
            get { return _dispatcherService ?? (_dispatcherService = Container.GetService<IDispatcherService>()); }
        }

        private IFamilyPlacingMonitorService FamilyPlacingMonitorService
        {
            get
            {
                // If resolving the service fails, the exception is swallowed and the field stays
                // null. The next access tries again, and Init skips the subscriptions.
                if (_familyPlacingMonitorService == null)
                {
                    try
                    {
                        _familyPlacingMonitorService = Container.GetService<IFamilyPlacingMonitorService>();
                    }
                    catch
                    {
                        _familyPlacingMonitorService = null;
                    }
                }
                return _familyPlacingMonitorService;
            }
        }

        /// <summary>
        /// -1 is the value both at start and after placing mode ends. Configure passes it into the
        /// criteria unchanged.
        /// </summary>
        private int? _placingCategoryId = -1;

        private int? PlacingCategoryId
        {
            get { return _placingCategoryId; }
            // Every assignment triggers a refresh, even when the value is unchanged. RefreshItems
            // goes through the dispatcher service rather than running inline.
            set
            {
                _placingCategoryId = value;
                DispatcherService.DispatcherInvoke(RefreshItems);
            }
        }

        public override void Init()
        {
            base.Init();
            // Without the monitor service no handlers are attached, and the category id stays at
            // -1.
            if (FamilyPlacingMonitorService != null)
            {
                FamilyPlacingMonitorService.FamilySymbolPlacingIntoDocument += FamilyPlacingMonitorServiceOnFamilySymbolPlacingIntoDocument;
                FamilyPlacingMonitorService.IsInPlacingModeChanged += FamilyPlacingMonitorService_IsInPlacingModeChanged;
            }
        }

        protected override void Configure(ListRecentContentCriteriaEntity criteria)
        {
            // Called with the criteria for listing items, so the filter matches whatever id the
            // last placing event or mode change left.
            criteria.CategoryId = PlacingCategoryId;
        }

        protected override string GetGalleryName()
        {
            return Constants.ModifyRecentFamilyGalleryName;
        }

        protected override string GetPanelName()
        {
            return Constants.ModifyRecentFamilyPanelName;
        }

        protected override string GetTabName()
        {
            return "Modify";
        }

        protected override int MaxItemCountPerLine { get; } = 6;

        private void FamilyPlacingMonitorService_IsInPlacingModeChanged(object sender, bool e)
        {
            // Only leaving placing mode is handled. Entering it changes nothing until a symbol is
            // actually being placed.
            if (!e)
            {
                PlacingCategoryId = -1;
            }
        }

        private void FamilyPlacingMonitorServiceOnFamilySymbolPlacingIntoDocument(object sender, FamilySymbol e)
        {
            // Any exception while reading the symbol's category is logged and leaves the previous
            // id in place, with no refresh.
            try
            {
                PlacingCategoryId = e.Category.Id.IntegerValue;
            }
            catch (Exception exc)
            {
                Error(exc);
            }
        }
    }
}
