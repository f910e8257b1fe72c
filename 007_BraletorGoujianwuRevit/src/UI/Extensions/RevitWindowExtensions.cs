using System;
using System.Runtime.InteropServices;

namespace Braletor.Goujianwu.Revit.UI.Extensions
{
    public static class RevitWindowExtensions
    {
        private const uint WM_KEYDOWN = 0x0100;
        private const uint WM_KEYUP = 0x0101;
        private const int VK_ESCAPE = 0x1B;

        /// <summary>
        /// Posts an Escape key press to the window, as if the user pressed it to leave the
        /// running Revit command; it returns before Revit handles the key.
        /// </summary>
        public static void PressEsc(this RevitWindow window)
        {
            PostMessage(window.WindowHandle, WM_KEYDOWN, (IntPtr)VK_ESCAPE, IntPtr.Zero);
            PostMessage(window.WindowHandle, WM_KEYUP, (IntPtr)VK_ESCAPE, IntPtr.Zero);
        }

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
