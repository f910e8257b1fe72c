using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Services;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// The library window: the modules (public, private, local, enterprise, scene, search) as tabs that
    /// ViewPathService selects by path; a tab the user selects is shown by the same path.
    /// </summary>
    public partial class MainWindow : BaseWindow, IView
    {
        public static readonly DependencyProperty KeywordProperty = DependencyProperty.Register(
            "Keyword", typeof(string), typeof(MainWindow), new PropertyMetadata(null));

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The keyword the window was last opened with. Every keyword set, the last one again too, is handed
        /// on to the search module, which searches it ("/search" with a keyword).
        /// </summary>
        public string Keyword
        {
            get => (string)GetValue(KeywordProperty);
            set
            {
                SetValue(KeywordProperty, value);
                IntegrateSearch.Keyword = new Entities.Keyword(value);
            }
        }

        /// <summary>
        /// Shows the window, restored if it was minimized, in front.
        /// </summary>
        public void Display()
        {
            Show();
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }

            Activate();
        }

        /// <summary>
        /// A tab the user selects (in the modules or a nested tab control; the pages' own lists raise the
        /// event too) shows its page: the path of the selected tabs' tags is walked as the ribbon's paths are.
        /// A tab control's first selection and the walk's own selections are left alone.
        /// </summary>
        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(e.OriginalSource is TabControl) || e.RemovedItems.Count == 0 || ViewPathService.IsWalking)
            {
                return;
            }

            var path = string.Empty;
            for (DependencyObject current = this; ViewPathService.FindTabControl(current)?.SelectedItem is TabItem tab; current = tab)
            {
                path += "/" + tab.Tag;
            }

            ViewPathService.ShowPath(this, path);
        }
    }
}
