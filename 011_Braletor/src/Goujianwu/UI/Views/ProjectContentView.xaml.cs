/*
 * Shows a local project's contents and passes the list's selection changes to a
 * LocalContentModuleViewModel. Visibility defaults to Hidden for this view, so the first time it
 * is shown counts as a change to Visible. That change refreshes an IRefreshable DataContext, as
 * does every later return to Visible.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels.Local;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    ///     ProjectContentView.xaml 的交互逻辑
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class ProjectContentView
    {
        static ProjectContentView()
        {
            // Because the default is Hidden, showing the view for the first time already triggers
            // a refresh.
            VisibilityProperty.OverrideMetadata(typeof (ProjectContentView),
                new FrameworkPropertyMetadata(Visibility.Hidden, (o, e) =>
                {
                    if ((((ProjectContentView) o).DataContext is IRefreshable) && ((Visibility) e.NewValue)==Visibility.Visible)
                        ((IRefreshable) ((ProjectContentView) o).DataContext).Refresh();
                }));
        }

        public ProjectContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the list's selection to the module, whose selection picks the operations.
        /// </summary>
        private void FileSystemItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as LocalContentModuleViewModel)?.ChangeSelection(e.RemovedItems, e.AddedItems);
        }
    }
}
