using System.Windows;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// The library window: the modules (public, private, local, enterprise, scene, search) as tabs that
    /// ViewPathService selects by path.
    /// </summary>
    public partial class MainWindow : BaseWindow, IView
    {
        public static readonly DependencyProperty KeywordProperty = DependencyProperty.Register(
            "Keyword", typeof(string), typeof(MainWindow), new PropertyMetadata(null,
                // Handed on to the search module, which searches it ("/search" with a keyword).
                (o, e) => ((MainWindow)o).IntegrateSearch.Keyword = new Entities.Keyword((string)e.NewValue)));

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The keyword the window was last opened with (searched by the search module).
        /// </summary>
        public string Keyword
        {
            get => (string)GetValue(KeywordProperty);
            set => SetValue(KeywordProperty, value);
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
    }
}
