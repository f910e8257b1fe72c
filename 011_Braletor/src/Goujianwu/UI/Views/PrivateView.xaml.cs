/*
 * Drives a private file list view whose view model is refreshed in response to bound values. Three
 * bool trigger properties each call one refresh method on a PrivateViewModel. The value itself is
 * ignored, so any flip, either true to false or false to true, starts a refresh. Visibility is
 * overridden so that turning Visible refreshes any IRefreshable DataContext. The default here is
 * Visible, so the first display gives no change and no refresh; only a later switch back to
 * Visible does. Selection changes in the list pass one item at a time to the view model's file
 * system context. Removals are awaited in order before any additions.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    ///     PrivateView.xaml 的交互逻辑
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class PrivateView : IView
    {
        /// <summary>
        /// These fields are set in the static constructor, which also registers the change callback
        /// for each one.
        /// </summary>
        public static readonly DependencyProperty RefreshingToUploadingDirTriggerProperty;
        public static readonly DependencyProperty RefreshTriggerProperty;
        public static readonly DependencyProperty RefreshUploadingTriggerProperty;

        static PrivateView()
        {
            // The cast to PrivateView assumes the property is set only on this type. The view
            // model call happens only when DataContext is a PrivateViewModel.
            RefreshingToUploadingDirTriggerProperty = DependencyProperty.Register("RefreshingToUploadingDirTrigger",
                typeof (bool), typeof (PrivateView),
                new PropertyMetadata(false,
                    (o, e) =>
                    {
                        if (((PrivateView) o).DataContext is PrivateViewModel)
                            ((PrivateViewModel) ((PrivateView) o).DataContext).RefreshToUploadingDir();
                    }));

            RefreshTriggerProperty = DependencyProperty.Register("RefreshTrigger",
                typeof (bool), typeof (PrivateView),
                new PropertyMetadata(false,
                    (o, e) =>
                    {
                        if (((PrivateView) o).DataContext is PrivateViewModel)
                            ((PrivateViewModel) ((PrivateView) o).DataContext).Refresh();
                    }));

            RefreshUploadingTriggerProperty = DependencyProperty.Register("RefreshUploadingTrigger",
                typeof (bool), typeof (PrivateView),
                new PropertyMetadata(false,
                    (o, e) =>
                    {
                        if (((PrivateView) o).DataContext is PrivateViewModel)
                            ((PrivateViewModel) ((PrivateView) o).DataContext).RefreshUploading();
                    }));

            // Going from Hidden or Collapsed to Visible refreshes the view. Changes between Hidden
            // and Collapsed do not.
            VisibilityProperty.OverrideMetadata(typeof (PrivateView),
                new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
                {
                    if ((((PrivateView) o).DataContext is IRefreshable) && ((Visibility) e.NewValue)==Visibility.Visible)
                        ((IRefreshable) ((PrivateView) o).DataContext).Refresh();
                }));
        }

        public PrivateView()
        {
            InitializeComponent();
        }

        public bool RefreshingToUploadingDirTrigger
        {
            get { return (bool) GetValue(RefreshingToUploadingDirTriggerProperty); }
            set { SetValue(RefreshingToUploadingDirTriggerProperty, value); }
        }

        public bool RefreshTrigger
        {
            get { return (bool) GetValue(RefreshTriggerProperty); }
            set { SetValue(RefreshTriggerProperty, value); }
        }

        public bool RefreshUploadingTrigger
        {
            get { return (bool) GetValue(RefreshUploadingTriggerProperty); }
            set { SetValue(RefreshUploadingTriggerProperty, value); }
        }

        /// <summary>
        /// Hands the list's selection to the file system context, whose selection picks the operations.
        /// </summary>
        private async void FileSystemItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items are neither selected nor deselected when DataContext is not a
            // PrivateViewModel.
            if (!(DataContext is PrivateViewModel viewModel))
                return;
            // Deselections go first and each is awaited, so the context never holds the newly
            // added items together with the old ones. Items that are not FileSystemItem are
            // skipped.
            foreach (var item in e.RemovedItems.OfType<FileSystemItem>())
                await viewModel.FileSystemContext.Deselect(item);
            foreach (var item in e.AddedItems.OfType<FileSystemItem>())
                await viewModel.FileSystemContext.Select(item, true);
        }

        /// <summary>
        /// The id, which may be null, is passed by property name, and nothing happens when
        /// DataContext is not an IViewModel.
        /// </summary>
        public void SetSelectedRootCategoryId(int? categoryId)
        {
            var viewModel = DataContext as IViewModel;
            viewModel?.SetProperty("SelectedRootCategoryId",categoryId);
        }
    }
}
