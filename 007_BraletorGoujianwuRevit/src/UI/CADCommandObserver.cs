using Autodesk.Revit.UI;
using Autodesk.Windows;
using Braletor.Goujianwu.Revit.Interfaces;

namespace Braletor.Goujianwu.Revit.UI
{
    /// <summary>
    /// A command counts as running from the moment a ribbon item is executed until Revit is idle
    /// again.
    /// </summary>
    internal class CADCommandObserver : ICADCommandObserver
    {
        private volatile bool _isCommandRunning;

        private CADCommandObserver(UIApplication application)
        {
            ComponentManager.ItemExecuted += (sender, args) => _isCommandRunning = true;
            application.Idling += (sender, args) => _isCommandRunning = false;
        }

        public bool IsAnyCommandRunning()
        {
            return _isCommandRunning;
        }
    }
}
