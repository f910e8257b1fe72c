/*
 * Sets up the recently used contents module. A RecentFileSystem is the data source. The command
 * provider only attaches the recent-search analyze handler to the predefined search command. The
 * same recent icon is used for both states, and the bar and default-file operation services both
 * draw on that one provider.
 */
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Properties;
using Braletor.Goujianwu.UI.Services.FileSystems;
using Braletor.Goujianwu.UI.Models;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Services.Recent;
using System;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    public class RecentContentModuleViewModel : LocalContentModuleViewModel
    {
        /// <summary>
        /// The caller supplies the name, while the title and the module type are fixed here.
        /// </summary>
        internal RecentContentModuleViewModel(String name) : base(name, "最近使用构件", LocalContentModuleType.Recent)
        {
            FileSystem = new RecentFileSystem();

            CommandProvider = new Goujianwu.UI.FileSystem.Services.CommandProvider()
                            .RegisterCommandExecutedHandler(PredefinedCommands.Search.Name(), new Goujianwu.UI.CommandHandlers.Recent.RecentSearchAnalyzeHandler());

            // The same resource image is passed to the constructor and assigned to Active.
            Icons = new IconState(Resources.icon_recent_24_2dafcd.AsImageSource(96, 96))
            {
                Active = Resources.icon_recent_24_2dafcd.AsImageSource(96, 96)
            };

            BarActiveOperationService = new RecentContentBarActiveOperationService(CommandProvider);

            FileDefaultOperationService = new FileDefaultOperationService(CommandProvider);
        }
    }
}
