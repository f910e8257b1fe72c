/*
 * Saves project contents grouped by category. Each item's path is the base save folder, then a
 * subfolder named after its category, then the item name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.UI.Tasks
{
    [ImplementLog]
    internal class SaveContentByCategoryTask : SaveContentTask
    {
        private IRevitInfoService RevitInfoService => Container.GetService<IRevitInfoService>();

        public SaveContentByCategoryTask(IEnumerable<ProjectContentEntity> contents, string savePath) : base(contents, savePath)
        {
        }

        protected override async Task<string> GetSavePath(ProjectContentEntity content)
        {
            try
            {
                var result = await RevitInfoService.GetCategoryById(content.CategoryId);
                if (result.Result != Tools.Basic.Result.Success)
                {
                    // A failed category lookup, or any exception, yields null for that item
                    // instead of a path.
                    return null;
                }

                // For example, save path out and category name Doors give out\Doors, and content
                // Door1 ends up at out\Doors\Door1.
                var directory = Path.Combine(SavePath, result.Data.Name);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                return Path.Combine(directory, content.Name);
            }
            catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }
    }
}
