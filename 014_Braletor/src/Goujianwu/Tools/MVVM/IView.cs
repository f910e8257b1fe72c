/*
 * Exposes the WPF element members an IViewModel reaches through its View: data context,
 * dispatcher, and initialization, load and unload events.
 */
using System;

namespace Braletor.Goujianwu.Tools.MVVM
{
    using System;
    using System.Windows;

    /// <summary>
    /// FrameworkElement 基类型（通常为 Window 或 UserControl）的接口。
    /// </summary>
    public interface IView
    {
        object DataContext { get; set; }
        System.Windows.Threading.Dispatcher Dispatcher { get; }
        event EventHandler Initialized;
        event RoutedEventHandler Loaded;
        event RoutedEventHandler Unloaded;
    }
}
