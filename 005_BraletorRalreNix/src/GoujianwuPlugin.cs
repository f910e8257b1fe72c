using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Input;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Windows;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.Goujianwu.Core.Constants;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.AddIn.Plugins;
using Braletor.Goujianwu.Shell;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Serialization;
using Braletor.Goujianwu.UI.AttachedServices;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.RalreNix.CloudRibbon;
using Braletor.RalreNix.CloudRibbon.CloudCommands;
using Braletor.RalreNix.Commands;
using Braletor.RalreNix.Converters;
using Braletor.RalreNix.EventHandlers;
using Braletor.RalreNix.Interfaces;
using Braletor.RalreNix.Recent;
using Braletor.RalreNix.Services;

namespace Braletor.RalreNix
{
    /// <summary>
    /// The add-in's main plugin: Initialize makes GoujianwuApp (Revit and its version as the runtime)
    /// register the library's services, then registers this part's services and its external event
    /// handlers; Begin starts the Revit-side services and builds the ribbon: the library tab with a
    /// button per command, the recent-family galleries, and the tabs, panels and buttons of the cloud
    /// ribbon the server describes.
    /// </summary>
    public class GoujianwuPlugin : LogObject, IGoujianwuPlugin
    {
        /// <summary>
        /// GoujianwuApp needs the Revit Application already in the container to read its version.
        /// Its Initialize runs before any of this part's registrations.
        /// </summary>
        public bool Initialize(IContainer container)
        {
            new GoujianwuApp("Revit", container.GetService<Application>().VersionNumber).Initialize(container);

            // This assembly's service implementations are registered before the explicit
            // singletons below.
            container.RegisterServiceImplementations(GetType().Assembly);
            container.Singleton<IDispatcherService, DispatcherService>();
            container.Singleton<IRibbonFactory, RibbonFactory>();
            container.Singleton<IFamilyTaskService, FamilyTaskService>();
            container.Singleton<IFamilySymbolCache, FamilySymbolCache>();
            container.Singleton<IFamilyLoadingService, FamilyLoadingService>();
            container.Singleton<IFamilyPlacingMonitorService, FamilyPlacingMonitorService>();
            container.Singleton<IContentApplyService, ContentApplyService>();
            container.Singleton<IProjectContentService, ProjectContentService>();
            container.Singleton<IRevitApplicationService, RevitApplicationService>();
            container.Singleton<IRevitFileService, RevitFileService>();
            container.Singleton<IRevitFileStorageService, RevitFileStorageService>();
            container.Singleton<IFamilyFileModifyService, FamilyFileModifyService>();
            // Resolved on each request from the IRevitInfoService instance, so both interfaces
            // reach the same object. That instance must also implement IDocumentService.
            container.Register<IDocumentService>(() => (IDocumentService) container.GetService<IRevitInfoService>());
            container.Singleton<IConverter<Document, ProjectEntity>, DocumentProjectConverter>();
            // A single singleton serves both the sync and the async converter interface.
            container.Singleton<IConverter<Family, ProjectContentEntity>, IAsyncConverter<Family, ProjectContentEntity>, FamilyProjectContentConverter>();
            container.Singleton<IConverter<Family, RecentContentEntity>, FamilyRecentContentConverter>();
            container.Singleton<IImageSourceProvider<ElementType>, ElementTypeThumbnailProvider>();
            container.Singleton<IImageSourceProvider<Family>, FamilyThumbnailProvider>();
            container.Singleton<IImageSourceProvider<RecentContentEntity>, RecentContentThumbnailProvider>();
            container.Singleton<IImageSourceProvider<ProjectContentEntity>, ProjectContentThumbnailProvider>();

            // Every external event handler is created here, once per Initialize.
            var externalEventService = container.GetService<IExternalEventService>();
            externalEventService.Register(new CopyFamilyToDocumentEventHandler());
            externalEventService.Register(new LoadFamilyEventHandler());
            externalEventService.Register(new ModifyRevitDocumentEventHandler());
            externalEventService.Register(new NewProjectTemplateDocumentEventHandler());
            externalEventService.Register(new OpenDocumentEventHandler());
            externalEventService.Register(new PlaceFamilySymbolEventHandler());
            externalEventService.Register(new RemoveRecentFamilyEventHandler());
            externalEventService.Register(new RenameFamilyEventHandler());
            externalEventService.Register(new SaveFamilyEventHandler());
            externalEventService.Register(new SelectFamilyTypeEventHandler());
            externalEventService.Register(new ShowMainWindowEventHandler());
            return true;
        }

        /// <summary>
        /// Starts Revit info and recent contents first, then the symbol cache, the placing monitor
        /// and the daemon, and builds the ribbon last. Only the view-model step and the cloud
        /// ribbon are guarded: their failures are logged and Begin still returns true.
        /// </summary>
        public bool Begin(IContainer container)
        {
            ((RevitInfoService) container.GetService<IRevitInfoService>()).Init();
            ((IService) container.GetService<IRecentContentService>()).Init();
            container.GetService<IFamilySymbolCache>().Init();
            container.GetService<IFamilyPlacingMonitorService>().StartMonitor();
            container.GetService<IGcmDaemon>().Initialize();

            // Outside any try block, so a failure while building the library tab ends Begin with
            // that exception.
            BuildLibraryRibbon(container.GetService<IRibbonFactory>());
            try
            {
                // The view models are registered before the two recent-family view models are
                // resolved and initialized.
                ViewModelLocator.Register();
                container.GetService<MainRecentFamilyViewModel>().Init();
                container.GetService<ModifyRecentFamilyViewModel>().Init();
            }
            catch (Exception e)
            {
                Error(e);
            }
            // Kept apart from the view-model step, so either one can fail without skipping the
            // other.
            try
            {
                BuildCloudRibbon(container.GetService<IRibbonFactory>(), container.GetService<IStaticFileService>());
            }
            catch (Exception e)
            {
                Error(e);
            }
            return true;
        }

        /// <summary>
        /// Stops the placing monitor and destroys the daemon that Begin started.
        /// </summary>
        public bool End(IContainer container)
        {
            container.GetService<IFamilyPlacingMonitorService>().EndMonitor();
            container.GetService<IGcmDaemon>().Destroy();
            return true;
        }

        /// <summary>
        /// The library tab's product panel: a button per library page and the search box. Clicking
        /// a button sends its UI event (Path) before the command runs.
        /// </summary>
        private static void BuildLibraryRibbon(IRibbonFactory ribbonFactory)
        {
            // Creates the tab and panel if missing. Items appear in the order added, so the search
            // box sits between Downgrade and Upgrade.
            var items = ribbonFactory.FindPanel(Constants.TabName, Constants.ProductPanelName, true).Source.Items;
            items.Add(Button("PublicLibrary", "公共构件", new PublicLibraryCommand()));
            items.Add(Button("BrandLibrary", "品牌构件", new BrandLibraryCommand()));
            items.Add(Button("SceneLibrary", "场景", new SceneLibraryCommand()));
            items.Add(Button("MyLibrary", "我的构件", new MyLibraryCommand()));
            items.Add(Button("CollectedLibrary", "我的收藏", new CollectedLibraryCommand()));
            items.Add(Button("LocalLibrary", "本地构件", new LocalLibraryCommand()));
            items.Add(Button("ProjectLibrary", "项目构件", new ProjectLibraryCommand()));
            items.Add(Button("RecentLibrary", "最近使用", new RecentLibraryCommand()));
            items.Add(Button("EnterpriseLibrary", "企业构件", new EnterpriseLibraryCommand()));
            items.Add(Button("EnterpriseSharedResources", "企业资源", new EnterpriseSharedResourcesCommand()));
            items.Add(Button("EnterpriseTemplate", "企业样板", new EnterpriseTemplateCommand()));
            items.Add(Button("Downgrade", "族降级", new DowngradeCommand()));
            // The search box gets the same click event and Ribbon/Search path as the buttons.
            items.Add(new RibbonTextBox { Id = "Search", Name = "Search", Text = "搜索", CommandHandler = Analyzed("Search", new SearchCommand()) });
            items.Add(Button("Upgrade", "检查更新", new UpgradeCommand()));
        }

        private static RibbonButton Button(string name, string text, GoujianwuButtonCommand command)
        {
            return new RibbonButton { Id = name, Name = name, Text = text, CommandHandler = Analyzed(name, command) };
        }

        /// <summary>
        /// Sets the analytics fields on the command and returns the same object. For example, the
        /// name PublicLibrary gives the Path AnalyzerTriggerRegions.Ribbon + "/PublicLibrary".
        /// </summary>
        private static ICommand Analyzed(string name, GoujianwuButtonCommand command)
        {
            command.UIEvent = "click";
            command.Path = AnalyzerTriggerRegions.Ribbon + "/" + name;
            return command;
        }

        /// <summary>
        /// Reads the cloud ribbon (/common/cloud_ribbon.json of the static host) and adds its tabs,
        /// panels and buttons, each after the one it names as previous; a button's command is the
        /// cloud command matching its command data, which is also its parameter (a command that cannot
        /// be made is logged and leaves its button without one).
        /// </summary>
        private void BuildCloudRibbon(IRibbonFactory ribbonFactory, IStaticFileService staticFileService)
        {
            // The file is decoded as UTF-8. A download or parse error propagates to Begin, which
            // logs it.
            CloudRibbonData ribbon;
            using (var client = new WebClient())
                ribbon = JsonSerializer.GetSerializer().Deserialize<CloudRibbonData>(
                    Encoding.UTF8.GetString(client.DownloadData(staticFileService.GetStaticFile("/common/cloud_ribbon.json"))));

            // A null document, or a null tab, panel or button list, is treated as empty.
            foreach (var tabData in ribbon?.CloudTabs ?? Enumerable.Empty<CloudTabData>())
            {
                foreach (var panelData in tabData.CloudPanels ?? Enumerable.Empty<CloudPanel>())
                {
                    // Creates missing tabs and panels. FindPanel returns only the panel, so the
                    // tab is found again as the one that holds it.
                    var panel = ribbonFactory.FindPanel(tabData.TabName, panelData.PanelName, true);
                    var tab = ComponentManager.Ribbon.Tabs.First(t => t.Panels.Contains(panel));
                    // The previous tab is matched by id or title, the same way RibbonFactory
                    // matches tabs.
                    MoveAfter(ComponentManager.Ribbon.Tabs, tab, tabData.PreviousTabName, t => t.Id == tabData.PreviousTabName || t.Title == tabData.PreviousTabName);
                    MoveAfter(tab.Panels, panel, panelData.PreviousPanelName, p => p.Source.Name == panelData.PreviousPanelName);
                    foreach (var buttonData in panelData.CloudButtons ?? Enumerable.Empty<CloudButtonData>())
                    {
                        var toolTip = buttonData.CloudToolTipData;
                        // IsEnabled and IsVisible default to true. The tooltip is null without
                        // tooltip data, just the title when TitleOnly is true, and otherwise a
                        // full tooltip with the description as content.
                        var button = new RibbonButton
                        {
                            Id = buttonData.ButtonName,
                            Name = buttonData.ButtonName,
                            Text = buttonData.Text,
                            Description = buttonData.Description,
                            IsEnabled = buttonData.IsEnabled ?? true,
                            IsVisible = buttonData.IsVisible ?? true,
                            ToolTip = toolTip == null ? null
                                : toolTip.TitleOnly ?? false ? (object) toolTip.Title
                                : new RibbonToolTip { Title = toolTip.Title, Content = buttonData.Description, ExpandedContent = toolTip.ExpandedContent },
                            CommandParameter = buttonData.CloudCommandData
                        };
                        // Added before its command is set, so a button whose command cannot be
                        // made still shows, with no handler.
                        panel.Source.Items.Add(button);
                        try
                        {
                            button.CommandHandler = CloudCommandFactory.GetCloudCommand(buttonData.CloudCommandData);
                        }
                        catch (Exception e)
                        {
                            Error(e);
                        }
                        // The button was added at the end, so it stays last when no previous name
                        // matches.
                        MoveAfter(panel.Source.Items, button, buttonData.PreviousButtonName, item => item.Name == buttonData.PreviousButtonName);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the item right after the other item matching isPrevious; left where it is when no
        /// previous one is named or none matches.
        /// </summary>
        private static void MoveAfter<T>(ObservableCollection<T> items, T item, string previousName, Func<T, bool> isPrevious)
        {
            // A null, empty or whitespace name leaves the item where it is.
            if (string.IsNullOrWhiteSpace(previousName)) return;
            // The item itself is excluded, so an item that names itself as previous is not moved.
            var previous = items.FirstOrDefault(other => !Equals(other, item) && isPrevious(other));
            if (previous == null) return;
            // The index is read after removal. Example: in [A, X, B], moving X after B removes X
            // to give [A, B], where B is at 1, so X goes in at 2.
            items.Remove(item);
            items.Insert(items.IndexOf(previous) + 1, item);
        }
    }
}
