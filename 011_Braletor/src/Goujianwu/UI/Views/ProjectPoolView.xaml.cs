/*
 * Shows the project pool and refreshes an IRefreshable DataContext whenever the view's visibility
 * changes to Visible. Visibility defaults to Hidden for this view. So the first showing counts as
 * a change and refreshes the data, and so does each later return.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    ///     ProjectPoolView.xaml 的交互逻辑
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class ProjectPoolView : IView
    {
        static ProjectPoolView()
        {
            VisibilityProperty.OverrideMetadata(typeof (ProjectPoolView),
                new FrameworkPropertyMetadata(Visibility.Hidden, (o, e) =>
                {
                    if ((((ProjectPoolView) o).DataContext is IRefreshable) && ((Visibility) e.NewValue)==Visibility.Visible)
                        ((IRefreshable) ((ProjectPoolView) o).DataContext).Refresh();
                }));
        }

        public ProjectPoolView()
        {
            InitializeComponent();
        }
    }
}
