/*
 * Implements the view service's dialog and window operations, each marshalled onto the UI thread
 * through the dispatcher service. Most methods that return a task create it with TaskCreator.Run
 * and complete its source inside the dispatched callback, once the modal dialog has closed.
 * Cancelling, or an exception logged through Error, usually completes the task with null, default
 * or false rather than faulting it. The fire-and-forget methods dispatch their work and only log
 * failures. The window that ShowDetail opens is kept in a field so that CloseDetail can close it
 * later.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Threading;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Views;
using Braletor.Goujianwu.UI.Views.Login;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Services
{
    internal partial class ViewService
    {
        /// <summary>
        /// Holds the window ShowDetail opened last; only CloseDetail clears it, and a later
        /// ShowDetail replaces it without closing the earlier window.
        /// </summary>
        private DetailWindow _detailWindow;

        /// <summary>
        /// Completes with the id of the directory chosen in the browser dialog, or null when the
        /// dialog is cancelled, nothing is selected, or an exception occurs.
        /// </summary>
        public Task<EntityId> BrowseDirectory()
        {
            return TaskCreator.Run<EntityId>(tcs =>
            {
                DispatcherService.DispatcherInvoke(() =>
                {
                    try
                    {
                        // ShownMainWindow is null unless the main window is visible, so the dialog
                        // is owned by the main window only while it is on screen and is otherwise
                        // left without an owner.
                        var dialog = new DirectoryBrowserDialog()
                        {
                            Owner = ShownMainWindow
                        };
                        if (dialog.ShowDialog() == true)
                        {
                            tcs.TrySetResult(dialog.SelectedDirectory?.Id);
                            return;
                        }

                        tcs.TrySetResult(null);
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                        tcs.TrySetResult(null);
                    }

                });
            });
        }

        /// <summary>
        /// Closes the main window on the UI thread; if no main window exists, the MainWindow getter
        /// first creates a new one, which is then closed at once.
        /// </summary>
        public void CloseMainView()
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    MainWindow.Close();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Shows an error popup through the container's popup message service; unlike the dialog
        /// methods, it does not dispatch to the UI thread itself.
        /// </summary>
        public void NotifyError(string message)
        {
            Container.GetService<IPopupMessageService>().ShowMessage(PopupMessage.Create(MessageType.Error, message));
        }

        /// <summary>
        /// Works the same way as NotifyError, but with the info message type.
        /// </summary>
        public void NotifyInfo(string message)
        {
            Container.GetService<IPopupMessageService>().ShowMessage(PopupMessage.Create(MessageType.Info, message));
        }

        /// <summary>
        /// Completes with the same input object, edited by the input window, when the user
        /// confirms. Cancelling or an exception completes it with default(T), null for the inputs.
        /// </summary>
        public Task<T> PromptForInput<T>(T input)
        {
            return TaskCreator.Run<T>(tcs =>
            {
                DispatcherService.DispatcherInvoke(() =>
                {
                    try
                    {
                        var box = new GeneralInputWindow(input, null);
                        var result = box.ShowDialog();
                        tcs.TrySetResult(result == true ? input : default(T));
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                        tcs.TrySetResult(default(T));
                    }

                });
            });
        }

        /// <summary>
        /// Asks for a target path with name prefilled, then copies stream from its current position
        /// into a new or overwritten file in 1024-byte chunks. Cancelling writes nothing, and
        /// failures are only logged because no task reports the outcome. The stream is not disposed
        /// here, so the caller still owns it.
        /// </summary>
        public void SaveStream(string name, System.IO.Stream stream)
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    // AddExtension false keeps the file name exactly as the user typed it, and
                    // CheckFileExists false lets the user choose a file that does not exist yet.
                    var saveDialog = new System.Windows.Forms.SaveFileDialog
                    {
                        FileName = name,
                        CheckFileExists = false,
                        CheckPathExists = true,
                        AddExtension = false,
                    };

                    if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var path = saveDialog.FileName;
                        // A blank path ends the callback without creating any file.
                        if (string.IsNullOrWhiteSpace(path))
                            return;

                        using (var fs = System.IO.File.Create(path))
                        {
                            stream.CopyTo(fs, 1024);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Lets the user pick one of familyTypes for familyName in a modal dialog, owned by the
        /// main window only while it is visible. On confirm the task completes with the dialog's
        /// selection; otherwise it completes with null.
        /// </summary>
        public Task<string> SelectFamilyType(string familyName, string[] familyTypes)
        {
            return TaskCreator.Run<string>(tcs =>
            {
                DispatcherService.DispatcherInvoke(() =>
                {
                    try
                    {
                        var dialog = new FamilyTypeSelectionDialog()
                        {
                            FamilyName = familyName,
                            FamilyTypes = familyTypes,
                            Owner = ShownMainWindow,
                        };
                        var result = dialog.ShowDialog();
                        if (result == true)
                        {
                            tcs.TrySetResult(dialog.SelectedFamilyType);
                        }
                        else
                        {
                            tcs.TrySetResult(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                        tcs.TrySetResult(null);
                    }
                });
            });
        }

        /// <summary>
        /// Follows the same flow as the overload above, but the dialog takes its data from the
        /// detailed content and the trigger region. The outer try returns a completed null task if
        /// creating the task itself throws.
        /// </summary>
        public Task<string> SelectFamilyType(IDetailedContent content, string triggerRegion = null)
        {
            try
            {
                return TaskCreator.Run<string>(tcs =>
                {
                    DispatcherService.DispatcherInvoke(() =>
                    {
                        try
                        {
                            var dialog = new FamilyTypeSelectionDialog()
                            {
                                Owner = ShownMainWindow,
                                DetailedContent = content,
                                TriggerRegion = triggerRegion
                            };
                            var result = dialog.ShowDialog();
                            if (result == true)
                            {
                                tcs.TrySetResult(dialog.SelectedFamilyType);
                            }
                            else
                            {
                                tcs.TrySetResult(null);
                            }
                        }
                        catch (Exception ex)
                        {
                            Error(ex);
                            tcs.TrySetResult(null);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                Error(ex);
                return Task.FromResult((string)null);
            }
        }

        /// <summary>
        /// Answers without any process exchange where it can: null types give null, and a single
        /// type is returned at once, so ["A"] completes with "A" immediately. An empty array is not
        /// treated specially and goes on to the service.
        /// </summary>
        public Task<string> SelectFamilyTypeFromExternalProcess(string familyName, string[] familyTypes)
        {
            try
            {
                if (familyTypes == null)
                    return Task.FromResult((string)null);

                if (familyTypes.Length == 1)
                    return Task.FromResult(familyTypes[0]);

                var selectFamilyTypeCommunicationService = Container.GetService<SelectFamilyTypeCommunicationService>();
                // The communication service is started only the first time it is needed and is
                // then left running; 30000 is passed to Start, the same value that Dispose passes
                // to Close.
                if (!selectFamilyTypeCommunicationService.HasStarted())
                    selectFamilyTypeCommunicationService.Start(30000);

                // Once the communication service is running, the choice is delegated to
                // SelectFamilyTypeService, and its task is returned unchanged.
                var selectFamilyTypeService = Container.GetService<SelectFamilyTypeService>();
                return selectFamilyTypeService.SelectFamilyType(familyName, familyTypes);
            }
            catch (Exception ex)
            {
                Error(ex);
                return Task.FromResult((string)null);
            }
        }

        /// <summary>
        /// Refreshes the private cloud page of the main window (its view model).
        /// </summary>
        public void RefreshPrivateView()
        {
            // Only a data context that implements IRefreshable is refreshed; any other context, or
            // a null one, makes the call do nothing.
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    (MainWindow.Private.DataContext as IRefreshable)?.Refresh();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Completes with the chosen file, or null on cancel or an error.
        /// </summary>
        public Task<string> SelectLocalFile(string title, string filter)
        {
            return ShowOpenFileDialog(() => new System.Windows.Forms.OpenFileDialog
            {
                Multiselect = false,
                Filter = filter,
                CheckFileExists = true,
                CheckPathExists = true,
                Title = title,
            }, dialog => dialog.FileName);
        }

        /// <summary>
        /// Completes with the chosen files, or null on cancel or an error.
        /// </summary>
        public Task<string[]> SelectTargetLocalFiles(string filter)
        {
            return ShowOpenFileDialog(() => new System.Windows.Forms.OpenFileDialog
            {
                Multiselect = true,
                Filter = filter,
                CheckFileExists = true,
                CheckPathExists = true,
                DereferenceLinks = true,
            }, dialog => dialog.FileNames);
        }

        /// <summary>
        /// Shows the dialog on the UI thread; completes with what it selected, or null on cancel or an error.
        /// </summary>
        private Task<T> ShowOpenFileDialog<T>(Func<System.Windows.Forms.OpenFileDialog> createDialog,
            Func<System.Windows.Forms.OpenFileDialog, T> selection) where T : class
        {
            // createDialog runs inside the dispatched callback, so the dialog is built on the UI
            // thread, and selection reads the dialog only after OK. The class constraint lets null
            // stand for a cancelled dialog.
            return TaskCreator.Run<T>(tcs =>
            {
                DispatcherService.DispatcherInvoke(() =>
                {
                    try
                    {
                        var openFileDialog = createDialog();
                        tcs.TrySetResult(openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK
                            ? null
                            : selection(openFileDialog));
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                        tcs.TrySetResult(null);
                    }
                });
            });
        }

        /// <summary>
        /// Completes with the chosen folder path, or with null on cancel or an error. The
        /// description is only text shown in the dialog; the dialog itself does not check what the
        /// chosen folder contains.
        /// </summary>
        public Task<string> SelectLocalDirectory()
        {
            return TaskCreator.Run<string>(tcs =>
            {
                DispatcherService.DispatcherInvoke(() =>
                {
                    try
                    {
                        var openFileDialog = new System.Windows.Forms.FolderBrowserDialog()
                        {
                            Description = $"仅支持含 {'"'}rfa{'"'} 文件格式的文件夹"
                        };
                        tcs.TrySetResult(openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK
                            ? null
                            : openFileDialog.SelectedPath);
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                        tcs.TrySetResult(null);
                    }
                });
            });
        }

        /// <summary>
        /// Shows a multi-select open dialog filtered to .rfa files, with symbolic links resolved;
        /// it completes with the chosen paths, or with null on cancel or an error.
        /// </summary>
        public Task<string[]> SelectLocalFiles()
        {
            return ShowOpenFileDialog(() => new System.Windows.Forms.OpenFileDialog
            {
                Multiselect = true,
                Filter = "Revit族文件|*.rfa",
                CheckFileExists = true,
                CheckPathExists = true,
                DereferenceLinks = true,
                Title = "选择要上传的Rfa文件",
            }, dialog => dialog.FileNames);
        }

        /// <summary>
        /// Asks for a save path with name prefilled and completes with that path, or null on cancel
        /// or error. A null name throws inside the try and also yields null.
        /// </summary>
        public Task<string> SelectSavePath(string name)
        {
            return TaskCreator.Run<string>(tcs =>
            {
                DispatcherService.DispatcherInvoke(() =>
                {
                    try
                    {
                        // DefaultExt is taken from the last dot in name: for "a.b.rfa", dotIndex
                        // is 3 and the extension becomes ".rfa". A name with no dot, or with its
                        // only dot at index 0 such as ".rfa", keeps an empty extension.
                        var fileExtension = string.Empty;
                        var dotIndex = name.LastIndexOf('.');
                        if (dotIndex > 0)
                            fileExtension = name.Substring(dotIndex);

                        var saveDialog = new System.Windows.Forms.SaveFileDialog
                        {
                            FileName = name,
                            CheckPathExists = true,
                            AddExtension = true,
                            DefaultExt = fileExtension
                        };

                        if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            var path = saveDialog.FileName;
                            if (string.IsNullOrWhiteSpace(path))
                                return;

                            tcs.TrySetResult(path);
                        }
                        else
                        {
                            tcs.TrySetResult(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                        tcs.TrySetResult(null);
                    }
                });
            });
        }

        /// <summary>
        /// Opens a non-modal detail window for content and returns without waiting for it to close;
        /// the window is remembered so CloseDetail can close it.
        /// </summary>
        public void ShowDetail(IDetailedContent content)
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    var detailWindow = new DetailWindow(content);
                    detailWindow.Show();
                    _detailWindow = detailWindow;
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Closes the detail window ShowDetail opened last, if it is still open.
        /// </summary>
        public void CloseDetail()
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    // The null check covers a call to CloseDetail before any ShowDetail; clearing
                    // the field afterwards makes a repeated call do nothing.
                    _detailWindow?.Close();
                    _detailWindow = null;
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Shows the enterprise sign-in dialog; resolved runs when it closes after a sign-in,
        /// rejected when it closes without one.
        /// </summary>
        public void ShowEnterpriseLoginDialog(Action resolved = null, Action rejected = null)
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    // The view model's LoggedIn event sets signedIn while the modal ShowDialog is
                    // still running, so the flag is read only after the dialog returns. If the
                    // data context is not that view model, signedIn stays false and rejected runs.
                    var signedIn = false;
                    var dialog = new Views.Login.EnterpriseLoginDialog();
                    if (dialog.DataContext is ViewModels.Login.EnterpriseLoginViewModel viewModel)
                    {
                        viewModel.LoggedIn += (sender, e) => signedIn = true;
                    }

                    dialog.ShowDialog();
                    if (signedIn)
                    {
                        resolved?.Invoke();
                    }
                    else
                    {
                        rejected?.Invoke();
                    }
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Shows the login dialog obtained from the container, without callbacks or tips settings,
        /// and blocks the dispatched callback until the dialog closes.
        /// </summary>
        public void ShowLoginDialog()
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    var login = Container.GetService<LoginDialog>();
                    login.ShowDialog();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Shows the sign-in dialog, with its tips when showTips; the dialog runs resolved after a sign-in.
        /// </summary>
        public void ShowLoginDialog(bool showTips, Action resolved = null, Action rejected = null)
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    var login = Container.GetService<LoginDialog>();
                    // Tips and callbacks are set before ShowDialog because the modal call does not
                    // return until the dialog has closed.
                    login.ShowTips = showTips;
                    login.OnSuccess = resolved;
                    login.OnFail = rejected;
                    login.ShowDialog();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Completes with true only when the dialog result is true; cancelling, closing the dialog
        /// or an error all give false.
        /// </summary>
        public Task<bool> ShowMessageDialog(MessageDialogData data)
        {
            return TaskCreator.Run<bool>(tcs =>
            {
                DispatcherService.DispatcherInvoke(() =>
                {
                    try
                    {
                        var dialog = new Views.SimpleMessageDialog()
                        {
                            Message = data.Message,
                            Title = data.Header,
                            TypeIcon = data.TypeIcon,
                            ShowCancelButton = data.ShowCancelButton,
                            ShowConfirmButton = data.ShowConfirmButton,
                            CancelButtonText = data.CancelButtonText,
                            ConfirmButtonText = data.ConfirmButtonText,
                            MessageAlignment = data.MessageAlignment,
                            MaxWidth = data.MaxWidth,
                        };
                        if (data.TitleIcon != null)
                        {
                            dialog.Icon = data.TitleIcon;
                        }

                        // A native parent handle takes precedence: WindowInteropHelper sets the
                        // dialog's owner to that handle, and the helper object itself is not kept.
                        if (data.ParentHandle != IntPtr.Zero)
                        {
                            new System.Windows.Interop.WindowInteropHelper(dialog) { Owner = data.ParentHandle };
                        }
                        else
                        {
                            // Otherwise the owner is data.Parent or the main window, but only
                            // while that window is visible; if no main window exists, the getter
                            // creates a hidden one and the dialog is left without an owner.
                            var window = data.Parent ?? MainWindow;
                            if (window.IsVisible)
                            {
                                dialog.Owner = window;
                            }
                        }
                        var result = dialog.ShowDialog();
                        tcs.TrySetResult(result == true);
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                        tcs.TrySetResult(false);
                    }

                });
            });
        }

        /// <summary>
        /// Opens a non-modal notification window and returns without keeping any reference to it.
        /// </summary>
        public void ShowNotification(Core.Entities.Misc.NotificationEntity notification)
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    var dialog = new NotificationWindow(notification);
                    dialog.Show();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// The main window is displayed and given the keyword before ViewPathService navigates it
        /// to path, so the keyword is already set when navigation happens.
        /// </summary>
        public void ShowPath(string path, string keyword = null)
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    MainWindow.Display();
                    MainWindow.Keyword = keyword;
                    ViewPathService.ShowPath(MainWindow, path);
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Shows the upgrade dialog modally with the given upgrade manager; nothing reports the
        /// outcome back to the caller.
        /// </summary>
        public void ShowUpgradeWindow(IGoujianwuUpgrade upgrade)
        {
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    var window = new UpgradeDialog()
                    {
                        UpgradeManager = upgrade
                    };
                    window.ShowDialog();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        /// <summary>
        /// Completes with the boolean that the ShowDialogAsync extension returns for window, which
        /// is shown with MainWindow as its owner.
        /// </summary>
        public Task<bool> ShowWindow(System.Windows.Window window)
        {
            return TaskCreator.Run<bool>(tcs =>
            {
                DispatcherService.DispatcherInvoke(async () =>
                {
                    try
                    {
                        var result = await window.ShowDialogAsync(MainWindow);
                        tcs.TrySetResult(result);
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                    }
                });
            });
        }
    }
}
