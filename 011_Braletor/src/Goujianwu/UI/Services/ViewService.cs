using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Threading;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Views;
using System;
using System.Windows;

namespace Braletor.Goujianwu.UI.Services
{
    internal partial class ViewService : RuntimeObject, IViewService, IDisposable
    {
        private IDispatcherService _dispatcherService;

        private MainWindow _mainWindow;

        /// <summary>
        /// Created lazily on first access, which has to happen on the UI thread because it
        /// constructs a WPF window; made anew once the last one was closed.
        /// </summary>
        internal MainWindow MainWindow
        {
            get
            {
                if (_mainWindow == null)
                {
                    _mainWindow = new MainWindow();
                    _mainWindow.Closed += (sender, e) => _mainWindow = null;
                }

                return _mainWindow;
            }
        }

        /// <summary>
        /// The main window while it is shown, else null: a window never shown cannot own a dialog (with the
        /// library window closed, MainWindow would be a new one).
        /// </summary>
        private MainWindow ShownMainWindow => _mainWindow != null && _mainWindow.IsVisible ? _mainWindow : null;

        private IDispatcherService DispatcherService => _dispatcherService ?? (_dispatcherService = Container.GetService<IDispatcherService>());

        public void Dispose()
        {
            // Closes the selection channel, waiting up to 30000 ms, in case it was started by
            // SelectFamilyTypeFromExternalProcess.
            var service = Container.GetService<SelectFamilyTypeCommunicationService>();
            if (service != null)
            {
                service.Close(30000);
            }
        }
    }
}
