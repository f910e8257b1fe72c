/*
 * Converts the Revit drawing area's screen rectangle into a WPF Thickness, taking its left, top,
 * right and bottom values unchanged.
 */
using System.Windows;
using Autodesk.Revit.UI;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class UIApplicationExtensions
    {
        public static Thickness DrawingAreaThickness(this UIApplication uiApp)
        {
            var rect = uiApp.DrawingAreaExtents;
            return new Thickness(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }
    }
}
