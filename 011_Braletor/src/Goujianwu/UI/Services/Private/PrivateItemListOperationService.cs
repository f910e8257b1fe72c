/*
 * Offers a single create-folder operation for the private item list. It is bound to the predefined
 * CreateFolder command and styled with separate normal and active brushes and icons.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.Properties;

namespace Braletor.Goujianwu.UI.Services.Private
{
    [ImplementLog]
    internal class PrivateItemListOperationService : BaseOperationService
    {
        public PrivateItemListOperationService(ICommandProvider provider) : base(provider)
        {
        }


        public override async Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            // No operations are offered for a missing context, in search mode, or when filtering
            // by file type; each of these checks returns a new empty array.
            if (context == null)
            {
                return new OperationEntity[0];
            }

            if (context.IsInSearchMode)
            {
                return new OperationEntity[0];
            }

            if (context.IsInFileTypeMode)
            {
                return new OperationEntity[0];
            }

            // A fresh operation is built on every call, so its brushes and icons are not shared
            // between lists. Task.FromResult only wraps the ready array.
            return await Task.FromResult(new OperationEntity[]
            {
                new OperationEntity
                {
                    // Each style object takes its normal value from the constructor and overrides
                    // only Active.
                    Header = "新建文件夹",
                    Command = Provider.GetCommandByKey(PredefinedCommands.CreateFolder),
                    Backgrounds = new BrushState(new HexColor("#FFFFFF").AsBrush())
                    {
                        Active = new HexColor("#FFFFFF").AsBrush()
                    },
                    Foregrounds = new BrushState(new HexColor("#787A83").AsBrush())
                    {
                        Active = new HexColor("#39E9DB").AsBrush()
                    },
                    Icons = new IconState(Resources.icon_circled_plus_hollow.AsImageSource())
                    {
                        Active = Resources.icon_circled_plus_solid.AsImageSource()
                    },
                    BorderBrushes = new BrushState(new HexColor("#D2D7DC").AsBrush())
                    {
                        Active = new HexColor("#39E9DB").AsBrush()
                    }
                }
            });
        }
    }
}
