/*
 * Builds a two-entry toolbar that ignores the current selection. The first entry is a styled
 * upload button whose sub-items come from CreateOperations. The second is the new-file operation
 * from GetOperation, restyled with its own icons. All styling is assembled inline from hex colours
 * and embedded icon resources, so each call creates fresh brushes and image sources.
 */
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Services.Private
{
    /// <summary>
    /// Fixed toolbar for private files. It does not depend on the selection: an upload button
    /// holding upload and cloud save as, then new file; those with no registered command are left out.
    /// </summary>
    internal class PrivateBarFixedOperationService : BaseOperationService
    {
        public PrivateBarFixedOperationService(ICommandProvider provider) : base(provider)
        {
        }

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            // This one brush fills both the background and the border of the upload button in its
            // normal and active states.
            var activeColor = new SolidColorBrush { Color = "#00B1D1".HexToColor() };
            // This grey serves as foreground, background and border in the disabled state, so a
            // disabled upload button becomes one flat grey block.
            var disabledColor = new SolidColorBrush { Color = "#cccccc".HexToColor() };
            // Both icons are created before the Self callback so the lambda captures ready-made
            // instances. The white variant is reused below as the disabled icon.
            ImageSource normalNewIcon = Properties.Resources.icon_newfile_16_000000.AsImageSource(96, 96),
                activeNewIcon = Properties.Resources.icon_newfile_16_ffffff.AsImageSource(96, 96);
            // The null-conditional skips styling when GetOperation yields null, and newOperation
            // is then null as well.
            var newOperation = GetOperation(PredefinedCommands.NewFile)?.Self(it =>
            {
                it.Icons = new IconState()
                {
                    Normal = normalNewIcon, Active = activeNewIcon, Disabled = activeNewIcon
                };
            });

            // Order is fixed: upload button first, new file second. Only the upload entry gets the
            // explicit Width of 80. The new-file entry keeps whatever size GetOperation produced.
            return Task.FromResult(new[]
            {
                new OperationEntity
                {
                    // The header text reads "upload". Its sub-items are the Upload and CloudSaveAs
                    // commands in that order.
                    Header = "上传",
                    SubItems = CreateOperations(PredefinedCommands.Upload, PredefinedCommands.CloudSaveAs).ToArray(),
                    Icons = new IconState()
                    {
                        Normal = Properties.Resources.icon_upload_16_e5e7eb.AsImageSource(96, 96),
                        Active = Properties.Resources.icon_upload_16_e5e7eb.AsImageSource(96, 96),
                        Disabled = Properties.Resources.icon_upload_16_cccccc.AsImageSource(96, 96)
                    },
                    Foregrounds = new BrushState
                    {
                        Normal = Brushes.White,
                        Active = Brushes.White,
                        Disabled = disabledColor
                    },
                    Backgrounds = new BrushState
                    {
                        Normal = activeColor,
                        Active = activeColor,
                        Disabled = disabledColor
                    },
                    BorderBrushes = new BrushState
                    {
                        Normal = activeColor,
                        Active = activeColor,
                        Disabled = disabledColor
                    },
                    Width = 80
                },
                newOperation
            });
        }
    }
}
