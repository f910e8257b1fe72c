/*
 * Offers an "add folder" entry bound to the MakeDirectory command, but only while the current
 * directory is the root of the context's file system. In every other case, including a failed root
 * lookup, it returns an empty array. GetOperations is asynchronous because the root directory must
 * be awaited from the file system first.
 */
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.Properties;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using System;

namespace Braletor.Goujianwu.UI.Services.Favorite
{
    internal class FavoriteItemListOperationService
        : BaseOperationService
    {
        public FavoriteItemListOperationService(ICommandProvider provider) : base(provider)
        {
        }

        public override async Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            var rootResult = await context.GetFileSystem().GetRootDirectory();
            // A failed root lookup is not raised; it simply falls through to the empty result.
            if (rootResult.Result == Result.Success)
            {
                // With no current directory the null-conditional yields null, so the entry appears
                // only if the root Id is null as well.
                if (rootResult.Data.Id == context.GetCurrentDirectory()?.Id)
                {
                    return new[]
                    {
                        new OperationEntity()
                        {
                            // Each visual property holds a base value plus an Active variant, so
                            // background, text, icon and border all switch together when the entry
                            // becomes active.
                            Header ="添加文件夹",
                            Command = Provider.GetCommandByKey(PredefinedCommands.MakeDirectory),
                            Backgrounds = new BrushState(new Entities.HexColor("#ffffff").AsBrush()){ Active = new Entities.HexColor("#333978f4").AsBrush()},
                            Foregrounds = new BrushState(new Entities.HexColor("#4b4b4b").AsBrush()){ Active = new Entities.HexColor("#3978f4").AsBrush() },
                            Icons = new IconState(Resources.icon_add_32_4b4b4b.AsImageSource()){  Active=Resources.icon_add_32_3978f4.AsImageSource()},
                            BorderBrushes=new BrushState(new Entities.HexColor("#ffffff").AsBrush()){ Active = new Entities.HexColor("#3978f4").AsBrush()}                           
                        }
                    };
                }
            }
            // Reached both for a failed lookup and for any directory below the root.
            return new OperationEntity[0];
        }
    }
}
