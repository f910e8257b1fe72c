/*
 * Shows windows whose XAML is downloaded from the data's XamlUri. GetPopUpWindow fetches and
 * parses the XAML, wires up optional custom title-bar, minimize, maximize and close controls, and
 * binds named buttons to nested cloud commands built by CloudCommandFactory. The finished window
 * is cached by URI. Closing it only hides it, so every later command with the same URI shows the
 * same instance. Execute restores a minimized window, shows it modally or not as the data asks,
 * and then reports tracking.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.UI;
using Braletor.Goujianwu.Tools.MVVM;
using Autodesk.Revit.UI;
using System.ComponentModel;

namespace Braletor.RalreNix.CloudRibbon.CloudCommands
{
    internal class PopUpWindowCloudCommand : CloudCommandBase
    {
        protected override string CommandType => "popUpWindow";

        /// <summary>
        /// Created on first use. Keys are XamlUri strings, and each key holds a window that is
        /// shown, hidden and reused but never really closed.
        /// </summary>
        private ConcurrentDictionary<string, Window> _popUpWindows;
        private ConcurrentDictionary<string, Window> PopUpWindows => _popUpWindows ?? (_popUpWindows = new ConcurrentDictionary<string, Window>());

        private RevitWindow RevitMainWindow => Container.GetService<RevitWindow>();

        protected override void Execute(CloudCommandData commandData, Action onExecuted)
        {
            try
            {
                // A null result covers null data, a blank URI, a download or parse failure, and
                // XAML whose root is not a Window. In all of these nothing is shown and nothing is
                // tracked.
                var popUpWindow = GetPopUpWindow(commandData);
                if (popUpWindow == null)
                {
                    return;
                }

                // A cached window may have been hidden while minimized, so it is brought back to
                // normal before being shown.
                if (popUpWindow.WindowState == WindowState.Minimized)
                {
                    popUpWindow.WindowState = WindowState.Normal;
                }

                // A null XamlWindowIsModal means modeless.
                if (commandData.XamlWindowIsModal ?? false)
                {
                    // ShowDialog blocks, so for a modal window the tracking callback runs only
                    // once the dialog returns.
                    popUpWindow.ShowDialog();
                }
                else
                {
                    popUpWindow.Show();
                    popUpWindow.Activate();
                }
                // Any exception above skips this line, so failed attempts are never tracked.
                onExecuted?.Invoke();
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        private Window GetPopUpWindow(CloudCommandData commandData)
        {
            try
            {
                if (commandData == null)
                {
                    return null;
                }
                if (string.IsNullOrWhiteSpace(commandData.XamlUri))
                {
                    return null;
                }

                // For a cached URI, the owner, object commands and other settings in this call's
                // data are ignored. The first call's setup stays in force.
                if (PopUpWindows.ContainsKey(commandData.XamlUri))
                {
                    if (PopUpWindows.TryGetValue(commandData.XamlUri, out var clonedWindow))
                    {
                        return clonedWindow;
                    }
                    return null;
                }

                // The XAML is fetched synchronously with WebRequest. A network error throws into
                // the catch below and yields null.
                var xamlStream = WebRequest.Create(commandData.XamlUri).GetResponse().GetResponseStream();
                if (xamlStream == null)
                {
                    return null;
                }

                // 创建弹窗。
                var popUpWindow = XamlReader.Load(xamlStream) as Window;
                if (popUpWindow == null)
                {
                    return null;
                }

                // 如果是Revit所属，那么设置Window的owner。
                if (string.Equals(commandData.XamlWindowOwner, "revit", StringComparison.InvariantCultureIgnoreCase))
                {
                    var wih = new WindowInteropHelper(popUpWindow);
                    wih.Owner = RevitMainWindow.WindowHandle;
                }

                // Cancelling the close and hiding the window keeps the cached instance usable. A
                // real close would leave a window that could not be shown again.
                popUpWindow.Closing += (sender, args) =>
                {
                    popUpWindow.Hide();
                    args.Cancel = true;
                };

                // 查找自定义的标题栏。
                if (popUpWindow.FindName("CustomTitleBar") is UIElement titleBar)
                {
                    // Moving with the left button held drags the whole window, which stands in for
                    // a native title bar.
                    titleBar.MouseMove += (sender, args) =>
                    {
                        if (args.LeftButton == MouseButtonState.Pressed)
                        {
                            popUpWindow.DragMove();
                        }
                    };
                }

                // 最小化按钮
                if (popUpWindow.FindName("CustomMinimizeButton") is ButtonBase minimizeButton)
                {
                    minimizeButton.Command = new DelegateCommand(parameter =>
                    {
                        popUpWindow.WindowState = WindowState.Minimized;
                    });
                }
                // 最大化按钮
                if (popUpWindow.FindName("CustomMaximizeButton") is CheckBox customMaximizeButton)
                {
                    // The check box toggles only between Normal and Maximized. A click while the
                    // window is minimized does nothing.
                    customMaximizeButton.Command = new DelegateCommand(parameter =>
                    {
                        if (WindowState.Normal == popUpWindow.WindowState)
                        {
                            popUpWindow.WindowState = WindowState.Maximized;
                        }
                        else if (popUpWindow.WindowState == WindowState.Maximized)
                        {
                            popUpWindow.WindowState = WindowState.Normal;
                        }
                    });

                    // This keeps the check state true exactly when the window is maximized,
                    // including when the state changes by other means such as the minimize button.
                    popUpWindow.StateChanged += (sender, args) =>
                    {
                        customMaximizeButton.IsChecked = popUpWindow.WindowState == WindowState.Maximized;
                    };
                }
                // 关闭按钮
                if (popUpWindow.FindName("CustomCloseButton") is ButtonBase closeButton)
                {
                    closeButton.Command = new DelegateCommand(parameter =>
                    {
                        // Close is turned into a hide by the Closing handler above.
                        popUpWindow.Close();
                    });
                }

                // 设置所有ObjectName需要的按钮。
                commandData.XamlObjectCommands?.ForEach(objectCommandData =>
                {
                    if (objectCommandData == null)
                    {
                        return;
                    }
                    if (popUpWindow.FindName(objectCommandData.ObjectName) is Button commandButton)
                    {
                        // 这里需要注意，CommandParameter必须再设置Command之前，否则CanExecute不会生效，导致的问题是
                        // 必须要点击一次按钮之后，再不让按钮点击。
                        commandButton.CommandParameter = objectCommandData.CloudCommandData;
                        // The nested command receives CommandParameter, which is the nested
                        // CloudCommandData, so nested windows or links work like ribbon buttons.
                        commandButton.Command = CloudCommandFactory.GetCloudCommand(objectCommandData.CloudCommandData);
                    }
                });

                // The window is cached only after all wiring is done, so a failure anywhere above
                // means nothing is cached and the next call tries again.
                PopUpWindows.TryAdd(commandData.XamlUri, popUpWindow);
                return popUpWindow;
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }
    }
}
