/*
 * Provides the navigation bar's single go-up operation for the favorites file system. The
 * operation is offered only when the root directory can be read. It carries a lazily built set of
 * return-arrow icons in three states, taken from a shared icon resource dictionary. A failure
 * anywhere while building the operation is logged and turns into an empty operation list.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Services.Favorite
{
    internal class FavoriteNavigationOperationService : BaseOperationService
    {
        private IUIState<ImageSource> _returnIcons;

        public FavoriteNavigationOperationService(ICommandProvider provider) : base(provider)
        {
        }

        protected static ResourceDictionary LoadResource(string resourcePath)
        {
            var resourcePathUri = new Uri(resourcePath, UriKind.Relative);
            // LoadComponent throws if the resource cannot be found, and the cast throws if the
            // result is not a resource dictionary; neither is caught here.
            return (ResourceDictionary)Application.LoadComponent(resourcePathUri);
        }

        /// <summary>
        /// 返回箭头图标
        /// </summary>
        private IUIState<ImageSource> ReturnIcons
        {
            get
            {
                if (_returnIcons == null)
                {
                    var icons = LoadResource("/Goujianwu.ViewBase;component/Styles/Icons.xaml");
                    // If the key is missing or does not hold a geometry, the field stays null and
                    // loading is retried on the next read.
                    if (icons != null && icons["ReturnIconPathGeometry"] is Geometry icon)
                    {
                        var svg = new SvgIcon(icon);
                        _returnIcons = new IconState
                        {
                            Normal = svg.AsImageSource(new Size(21, 21), new HexColor("#3b3b3b").AsBrush()),
                            Active = svg.AsImageSource(new Size(21, 21), new HexColor("#fa5a5a").AsBrush()),
                            Disabled = svg.AsImageSource(new Size(21, 21), new HexColor("#cccccc").AsBrush()),
                        };
                    }
                }

                return _returnIcons;
            }
        }

        public override async Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            try
            {
                // The same brush state instance serves as both background and border.
                var backs = new BrushState(new HexColor("#f8f8f9").AsBrush());
                var result = await context.GetFileSystem().GetRootDirectory();
                if (result.Result == Result.Success)
                {
                    return new OperationEntity[]{
                        new OperationEntity{
                        Name = "GoUp",
                        Header = GetOperationHeader(PredefinedCommands.NavUp),
                        Backgrounds = backs,
                        BorderBrushes = backs,
                        Command = new CommandEntity(new FavoriteNavUpCommand()),
                        Icons = ReturnIcons
                    }};
                }
                return new OperationEntity[0];
            }
            catch (Exception e)
            {
                // Also catches failures from loading the icons and from a null context, so callers
                // always get an array.
                Error(e);
                return new OperationEntity[0];
            }
        }
    }
}
