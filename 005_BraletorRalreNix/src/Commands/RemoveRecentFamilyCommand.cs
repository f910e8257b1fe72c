/*
 * A button command that removes an item from the recent-content list. It does so only when the
 * parameter is a FamilyData.
 */
using Braletor.Goujianwu.Core.Extensions;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.RalreNix.Entities;
using System;

namespace Braletor.RalreNix.Commands
{
    class RemoveRecentFamilyCommand : GoujianwuButtonCommand
    {
        private IRecentContentService _recentContentService;
        private IRecentContentService RecentContentService => _recentContentService ?? (_recentContentService = Container.GetService<IRecentContentService>());

        /// <summary>
        /// Being async void, this method lets the try/catch handle failures from the awaited
        /// removal. Any other parameter type does nothing.
        /// </summary>
        protected override async void RunCommand(object parameter)
        {
            try
            {
                if (parameter is FamilyData content)
                {
                    await RecentContentService.RemoveContent(content.Content);
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
