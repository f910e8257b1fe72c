/*
 * Shows a modal or modeless window for picking shared component files to upload, backed by a
 * SelectingSharedComponentsViewModel in its DataContext. Dropped .rfa paths go into the view
 * model's path lists, and the header checkbox sets the selection of every upload entry. Confirm
 * starts the upload and Cancel resets the view model's selections. Closing only hides the window,
 * and Get always returns the same static instance, so its view-model state carries over between
 * openings.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.VisualLib.Icons;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels.Enterprise;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Facades;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Braletor.Goujianwu.UI.Views.Enterprise
{
    public partial class SelectingSharedComponentsView : ModalWindow, IView
    {
        /// <summary>
        /// Created the first time the type is used. Get hands out this one object, and because
        /// closing only hides it, every caller gets the same window.
        /// </summary>
        static SelectingSharedComponentsView Instance = new SelectingSharedComponentsView();

        #region 属性实现

        public override ICommand CancelCommand { get; }

        public override ICommand ConfirmCommand { get; }

        #endregion

        #region 构造方法
        public SelectingSharedComponentsView()
        {
            Icon = GjwIcons.GJ.AsImageSource(96, 96);
            InitializeComponent();
            // Confirm: when shown through ShowDialog, the thread is in a modal loop, so
            // DialogResult can be set to end the dialog before the upload starts. WPF throws if
            // DialogResult is set on a modeless window, so in that case the window is only hidden.
            ConfirmCommand = new DelegateCommand(
                 (parameter) =>
                 {
                     if (ComponentDispatcher.IsThreadModal)
                     {
                         this.DialogResult = true;
                         if (this.DataContext is SelectingSharedComponentsViewModel viewModel)
                         {
                             viewModel.StartUpload();
                         }
                     }
                     else
                     {
                         this.Hide();
                     }
                 },
                 (parameter) =>
                 {
                     return true;
                 });
            // Cancel uses the same modal check but resets the view model instead of uploading. It
            // empties both path lists and the upload list and collapses the category list and
            // clears the select-all box, so the next opening of the shared instance starts empty.
            CancelCommand = new DelegateCommand(
                 (parameter) =>
                 {
                     if (ComponentDispatcher.IsThreadModal)
                     {
                         this.DialogResult = true;
                         if (this.DataContext is SelectingSharedComponentsViewModel viewModel)
                         {
                             viewModel.SelectedFilePaths.Clear();
                             viewModel.FilePathList.Clear();
                             viewModel.UploadFilesList.Clear();
                             viewModel.IsCategoryListExpanded = false;
                             viewModel.IsAllChecked = false;
                         }
                     }
                     else
                     {
                         this.Hide();
                     }
                 }
            );
            Closing += SelectingSharedComponentsView_Closing;

        }
        #endregion

        #region 方法实现

        private void SelectingSharedComponentsView_Closing(object sender, CancelEventArgs e)
        {
            // Every close request is turned into a hide, so the static instance is never torn down
            // and can be shown again.
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;
        }

        #endregion

        #region 静态方法
        public static SelectingSharedComponentsView Get()
        {
            return Instance;
        }
        #endregion

        #region 事件实现
        private void DragResourceToDrop(object sender, DragEventArgs e)
        {
            String[] paths = (String[])e.Data.GetData(DataFormats.FileDrop);

            if (DataContext is SelectingSharedComponentsViewModel viewModel)
            {
                foreach (var path in paths)
                {
                    // The match is case-sensitive and includes the dot: "part.rfa" is accepted,
                    // while "part.RFA" and "part.txt" are skipped. A path already in FilePathList
                    // is skipped, so dropping "a.rfa" twice adds it once to both lists.
                    if (".rfa" == Path.GetExtension(path) && !viewModel.FilePathList.Contains(path))
                    {
                        viewModel.FilePathList.Add(path);
                        viewModel.SelectedFilePaths.Add(path);
                    }
                }
            }
        }

        private void UploadRegion_OnDragOver(object sender, DragEventArgs e)
        {
            // File drops get the Link cursor and anything else gets None, so only file lists can
            // be dropped. DragEnter below applies the same rule.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void UploadRegion_OnDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void AllChecking_OnCheckChanged(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) state counts as unchecked. Every entry in UploadFilesList
            // then receives the same value.
            bool changingStatus = AllChecking.IsChecked == true;
            if (DataContext is SelectingSharedComponentsViewModel viewModel)
            {
                foreach (var entityFacade in viewModel.UploadFilesList)
                {
                    entityFacade.IsSelected = changingStatus;
                }
            }
        }
        private void AllChecking_OnClick(object sender, RoutedEventArgs e)
        {
            var currentCheckbox = e.Source as CheckBox;
            // A click that leaves the header box in the third, null state is forced to false, so
            // the user can only toggle between checked and unchecked.
            if (currentCheckbox.IsChecked == null)
            {
                currentCheckbox.IsChecked = false;
            }
        }

        #endregion
    }

}
