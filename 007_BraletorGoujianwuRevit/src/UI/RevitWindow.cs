using System;
using System.Diagnostics;

namespace Braletor.Goujianwu.Revit.UI
{
    /// <summary>
    /// The main window of the Revit process the add-in runs in.
    /// </summary>
    public class RevitWindow
    {
        public IntPtr WindowHandle { get; } = Process.GetCurrentProcess().MainWindowHandle;
    }
}
