using System;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Windows;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.RalreNix.Commands;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;
using Braletor.RalreNix.Services;

namespace Braletor.RalreNix.Recent
{
    /// <summary>
    /// A ribbon gallery of the recently used families of the active document: Init puts the gallery
    /// on its panel and fills it again whenever the recent contents change. Each item places its
    /// family through <see cref="PlaceRecentFamilyCommand"/>; the gallery's remove item removes the
    /// gallery's current family (<see cref="FamilyDataCollection.Current"/>: the first one listed,
    /// the newest) through <see cref="RemoveRecentFamilyCommand"/>.
    /// </summary>
    internal abstract class RecentFamilyViewModel : RevitService
    {
        private IDispatcherService _dispatcherService;
        private IRecentContentService _recentContentService;
        private IRibbonFactory _ribbonFactory;

        private IDispatcherService DispatcherService => _dispatcherService ?? (_dispatcherService = Container.GetService<IDispatcherService>());

        private IRecentContentService RecentContentService => _recentContentService ?? (_recentContentService = Container.GetService<IRecentContentService>());

        private IRibbonFactory RibbonFactory => _ribbonFactory ?? (_ribbonFactory = Container.GetService<IRibbonFactory>());

        private ICommand PlaceCommand { get; } = new PlaceRecentFamilyCommand();

        private ICommand RemoveCommand { get; } = new RemoveRecentFamilyCommand();

        public RibbonButton RemoveItem { get; private set; }

        public RibbonGallery Gallery { get; private set; }

        public FamilyDataCollection Items { get; } = new FamilyDataCollection();

        protected virtual int MaxItemCountPerLine { get; } = 4;

        public virtual void Init()
        {
            Gallery = CreateGallery();
            RecentContentService.RecentContentChanged += (sender, args) => DispatcherService.DispatcherInvoke(RefreshItems);
            RefreshItems();
        }

        protected virtual RibbonGallery CreateGallery()
        {
            var gallery = new RibbonGallery { Id = GetGalleryName(), Name = GetGalleryName(), Text = GetPanelName() };
            var source = RibbonFactory.FindPanel(GetTabName(), GetPanelName(), true).Source;
            source.Items.Add(gallery);
            RemoveItem = new RibbonButton { Id = GetGalleryName() + ".Remove", Name = GetGalleryName() + ".Remove", Text = "移除", CommandHandler = RemoveCommand };
            source.Items.Add(RemoveItem);
            return gallery;
        }

        /// <summary>
        /// Lets a gallery narrow the criteria of the contents it lists.
        /// </summary>
        protected virtual void Configure(ListRecentContentCriteriaEntity criteria)
        {
        }

        protected abstract string GetGalleryName();

        protected abstract string GetPanelName();

        protected abstract string GetTabName();

        /// <summary>
        /// Lists the newest recent contents, one line of the gallery, as items of the gallery.
        /// </summary>
        protected async void RefreshItems()
        {
            try
            {
                var criteria = new ListRecentContentCriteriaEntity { Count = MaxItemCountPerLine };
                Configure(criteria);
                var contents = await RecentContentService.GetContents(criteria);
                Items.Clear();
                Items.Current = null;
                Gallery?.Items.Clear();
                foreach (var content in contents?.ToList() ?? Enumerable.Empty<RecentContentEntity>())
                {
                    if (!(content.Id?.Value is ElementId id)) continue;
                    var item = new FamilyData(id, new System.Drawing.Size(32, 32))
                    {
                        Id = GetGalleryName() + "." + id.IntegerValue,
                        Name = content.Name,
                        Text = content.Name,
                        CommandHandler = PlaceCommand
                    };
                    item.CommandParameter = item;
                    Items.Add(item);
                    Gallery?.Items.Add(item);
                }
                if (RemoveItem != null) RemoveItem.CommandParameter = Items.Current;
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
