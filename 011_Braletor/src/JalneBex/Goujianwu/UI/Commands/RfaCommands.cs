/*
 * Defines the commands behind the family-file list: placing one file, deleting, moving and
 * renaming files, opening a link, and choosing files to upload. Delete, move and rename each check
 * the parameter and pass their work to UserManager.EnsureLoggedIn. They then open a modal dialog
 * through the view manager's dispatcher. On confirmation they call a GoujianwuServices method with
 * their Trigger and pass the task's result to OnResultGenerated. Upload reports the selected paths
 * instead of calling a service.
 */
using Braletor.JalneBex.Goujianwu.Core.Config;
using Braletor.JalneBex.Goujianwu.Core.IO;
using Braletor.JalneBex.Goujianwu.Services;
using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Services.User;
using Braletor.JalneBex.Goujianwu.Tools.Extensions;
using Braletor.JalneBex.Goujianwu.Tools.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Entities;
using Braletor.JalneBex.Goujianwu.UI.Facades;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.Managers;
using Braletor.JalneBex.Goujianwu.UI.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Properties;
using Braletor.JalneBex.Goujianwu.UI.ViewModels;
using Braletor.JalneBex.Goujianwu.UI.Views;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

namespace Braletor.JalneBex.Goujianwu.UI.Commands
{
    /// <summary>
    /// Places the model of a single file and reopens the main view through the callback handed to
    /// PlaceGoujianwuFamily. It is always executable, and RaiseCanExecuteChanged lets outside code
    /// still notify bound controls.
    /// </summary>
    public class RfaPlaceCommand : ICommand, IMultiTrigger, IRaiseCanExecuteChanged
    {
        #region ICommand 成员

        public void Execute(object parameter)
        {
            // Any other parameter type, null included, is ignored.
            if (parameter is RfaFileEntityFacade rfaFile)
            {
                GoujianwuViewManager.Manager.PlaceGoujianwuFamily(rfaFile.Model, Trigger, () => GoujianwuViewManager.Manager.ShowMainView());
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
        public Trigger? Trigger { get; set; }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }

    /// <summary>
    /// Reports a bool? outcome through the base callback, and reports false when an exception is
    /// caught.
    /// </summary>
    public class RfaDeleteCommand : CallbackCommand<bool?>, IMultiTrigger
    {
        public RfaDeleteCommand(Action<bool?> callback) : base(callback)
        {
        }

        public RfaDeleteCommand(Action<bool?> callback, Func<object, bool> canExecute) : base(callback, canExecute)
        {
        }

        protected override void DoExecute(object parameter)
        {
            if (!parameter.TryCast<IEnumerable<RfaFileEntityPrivateFacade>>(out var rfaFilesParam))
            {
                return;
            }

            // Reuses the sequence when it is already an array, so the later Length, index and
            // Select calls all work on one fixed set.
            var rfaFiles = rfaFilesParam as RfaFileEntityPrivateFacade[] ?? rfaFilesParam.ToArray();
            // An empty selection returns without showing a dialog or reporting any result.
            if (rfaFiles.Length == 0)
            {
                return;
            }

            UserManager.Manager.EnsureLoggedIn(() =>
            {
                try
                {
                    GoujianwuViewManager.Manager.DispatcherInvoke(DispatcherPriority.Normal, () =>
                    {
                        // With one file the prompt quotes its Name; with three files, for example,
                        // it asks about the selected components instead.
                        var dialog = new SimpleMessageDialog($"确定要删除{(rfaFiles.Length == 1 ? $" “{rfaFiles[0].Name}” " : "所选构件")}吗?",
                            "删除", Resources.attention.AsImageSource(96, 96))
                        {
                            Icon = Resources.delete_16_ffffff.AsImageSource(96, 96)
                        };

                        // The delete request is sent only from the confirmation callback.
                        dialog.ShowDialog(GoujianwuViewManager.Manager.MainWindow, () =>
                        {
                            // Ids are taken from the array, and the task's Result is passed on
                            // when the request finishes.
                            GoujianwuServices.Services.DeleteRfas(rfaFiles.Select(rfa => rfa.Id), Trigger)
                                .ContinueWith(task => OnResultGenerated(task.Result));
                        });
                    });
                }
                catch (Exception ex)
                {
                    // Exceptions caught here are reported and turned into a false result.
                    Error(ex);
                    OnResultGenerated(false);
                }
            });
        }

        public Trigger? Trigger { get; set; }
    }

    internal class QQCommand : BrowserCommand
    {
        public override void Execute(object parameter)
        {
            // A null Meta or a blank link does nothing; otherwise the link replaces the incoming
            // parameter.
            var link = GlobalMeta.Meta?.QQLink;
            if (!string.IsNullOrWhiteSpace(link))
            {
                base.Execute(link);
            }
        }
    }

    public class RfaMoveCommand : CallbackCommand<bool?>, IMultiTrigger
    {
        public RfaMoveCommand(Action<bool?> callback) : base(callback)
        {
        }

        public RfaMoveCommand(Action<bool?> callback, Func<object, bool> canExecute) : base(callback, canExecute)
        {
        }

        protected override void DoExecute(object parameter)
        {
            if (!parameter.TryCast<IEnumerable<RfaFileEntityPrivateFacade>>(out var rfaFilesParam))
            {
                return;
            }

            var rfaFiles = rfaFilesParam as RfaFileEntityPrivateFacade[] ?? rfaFilesParam.ToArray();
            if (rfaFiles.Length == 0)
            {
                return;
            }

            UserManager.Manager.EnsureLoggedIn(() =>
            {
                try
                {
                    // Categories come from the view model registered as "Private". If that view
                    // model is not found or has no tree, the move stops without reporting a
                    // result.
                    var scope = ViewModelManager.Manager.FindViewModel("Private") as PrivateViewModel;
                    var categories = scope?.CategoryTree;
                    if (categories == null)
                    {
                        return;
                    }

                    GoujianwuViewManager.Manager.DispatcherInvoke(DispatcherPriority.Normal, () =>
                    {
                        // Only categories with positive ids are offered. The current category is
                        // preselected only for a single file, so with two files the second
                        // argument is null.
                        var window = new CategorySelectionDialog(categories.Where(c => c.CategoryId > 0).ToList(),
                            rfaFiles.Length == 1 ? rfaFiles[0].RootCategoryId : null);

                        window.ShowDialog(GoujianwuViewManager.Manager.MainWindow, () =>
                        {
                            // Materialises the ids into a list and moves them to the category
                            // chosen in the dialog.
                            GoujianwuServices.Services
                                .MoveCategory(rfaFiles.Select(rfa => rfa.Id).ToList(), window.SelectedCategory.CategoryId,
                                    Trigger)
                                .ContinueWith(task => OnResultGenerated(task.Result));
                        });
                    });
                }
                catch (Exception ex)
                {
                    Error(ex);
                    OnResultGenerated(false);
                }
            });
        }

        public Trigger? Trigger { get; set; }
    }

    public class RfaRenameCommand : CallbackCommand<bool?>, IMultiTrigger
    {
        public RfaRenameCommand(Action<bool?> callback) : base(callback)
        {
        }

        public RfaRenameCommand(Action<bool?> callback, Func<object, bool> canExecute) : base(callback, canExecute)
        {
        }

        protected override void DoExecute(object parameter)
        {
            // Rename works on one file facade; collections and other types are ignored.
            if (!(parameter is RfaFileEntityFacade rfa))
            {
                return;
            }

            UserManager.Manager.EnsureLoggedIn(() =>
            {
                try
                {
                    GoujianwuViewManager.Manager.DispatcherInvoke(DispatcherPriority.Normal, () =>
                    {
                        // The input entity starts with the current name and is edited by the
                        // window, so its Name is read after confirmation.
                        var renameObj = new RenameInputEntity
                        {
                            Name = rfa.Name
                        };

                        var win = new GeneralInputWindow(renameObj)
                        {
                            Icon = Resources.edit_16_ffffff.AsImageSource(96, 96)
                        };
                        // Every invalid-input event from the window is marked as cancelled.
                        win.InvalidInput += (o, e) => { e.Cancelled = true; };
                        win.ShowDialog(GoujianwuViewManager.Manager.MainWindow, () =>
                        {
                            var name = renameObj.Name;
                            // A blank or whitespace name sends no request and reports no result.
                            if (string.IsNullOrWhiteSpace(name))
                            {
                                return;
                            }
                            GoujianwuServices.Services.RenameRfa(rfa.Id, name, Trigger)
                                .ContinueWith(task => OnResultGenerated(task.Result));
                        });
                    });
                }
                catch (Exception ex)
                {
                    Error(ex);
                    OnResultGenerated(false);
                }
            });
        }

        public Trigger? Trigger { get; set; }
    }

    public class UploadCommand : CallbackCommand<string[]>
    {
        public UploadCommand(Action<string[]> callback) : base(callback)
        {
        }

        protected override void DoExecute(object parameter)
        {
            // The upload regulations are shown modally before the first file dialog. The flag is
            // then set, so later uploads skip them.
            if (!AlertManager.Manager.HasProtocolShown)
            {
                var alertDialog = new AlertDialog(GlobalMeta.Meta.UploadRegulations, "上传构件声明");
                alertDialog.ShowDialog();
                AlertManager.Manager.HasProtocolShown = true;
            }

            var openFileDialog = new OpenFileDialog
            {
                Multiselect = true,
                Filter = "Revit族文件|*.rfa",
                CheckFileExists = true,
                CheckPathExists = true,
                DereferenceLinks = true,
                Title = "选择要上传的Rfa文件"
            };

            var result = openFileDialog.ShowDialog();

            // Reports the chosen paths when the dialog returns true; cancelling or closing yields
            // an empty array rather than null.
            OnResultGenerated(result.HasValue && result.Value ? openFileDialog.FileNames : new string[0]);
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
