/*
 * Builds the operation list for favorite files. It takes the inherited default operations and
 * appends one more, which runs the command registered under RevealItemCommand and has its own
 * icons, brushes and a height of 24.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Managers;
using Braletor.Goujianwu.UI.Properties;

namespace Braletor.Goujianwu.UI.Services.Local
{
    [ImplementLog]
    internal class FavoriteFileDefaultOperationService : FileDefaultOperationService
    {
        public FavoriteFileDefaultOperationService(ICommandProvider provider) : base(provider)
        {
        }

        public override async Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            try
            {
                // The base list is copied first, so the appended operation always comes after the
                // inherited ones.
                var operations = new List<OperationEntity>(await base.GetOperations(context))
                {
                    new OperationEntity
                    {
                        // The command is looked up by key each time the list is built. Normal and
                        // Disabled share one icon resource and one foreground colour, and only
                        // Active differs. The background and border each use a single brush for
                        // every state.
                        Command = Provider.GetCommandByKey("RevealItemCommand"),
                        Header = "打开文件路径",
                        Name = "打开文件路径",
                        Description = "打开文件路径",
                        Height = 24,
                        Icons = new IconState
                        {
                            Active = Resources.open_path_16_39e9db.AsImageSource(),
                            Normal = Resources.open_path_16_8892a0.AsImageSource(),
                            Disabled = Resources.open_path_16_8892a0.AsImageSource()
                        },
                        Backgrounds = new BrushState(new SolidColorBrush(Color.FromArgb(0xFF, 0xFA, 0xFA, 0xFF))),
                        BorderBrushes = new BrushState(new SolidColorBrush(Color.FromArgb(0xFF, 0x2d, 0xaf, 0xcd))),
                        Foregrounds = new BrushState
                        {
                            Normal = new SolidColorBrush(Color.FromArgb(0xFF, 0x50, 0x52, 0x5b)),
                            Active = new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0xb1, 0xd1)),
                            Disabled = new SolidColorBrush(Color.FromArgb(0xFF, 0x50, 0x52, 0x5b))
                        }
                    }
                };

                return operations.ToArray();
            }
            catch (Exception ex)
            {
                Error(ex);
                // If the base call or any resource load throws, the error is logged and no
                // operations are shown, not even the inherited ones.
                return new OperationEntity[0];
            }
        }
    }
}
