/*
 * Shows a guide window whose highlighted area is exposed through the FocusRectangle dependency
 * property and which closes when DismissCommand runs. Closing by that command or by the user
 * raises Closing, which marks the guide manager's HasShown flag so the guide counts as seen.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Managers;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// Interaction logic for GuideWindow.xaml
    /// </summary>
    public partial class GuideWindow : Window
    {
        public static readonly DependencyProperty FocusRectangleProperty = DependencyProperty.Register(nameof(FocusRectangle),
            typeof(Rect), typeof(GuideWindow));

        private ICommand _dismissCommand;

        public GuideWindow()
        {
            Closing += GuideWindow_Closing;
            InitializeComponent();
        }

        /// <summary>
        /// The command is created on first access and cached, so every binding gets the same
        /// instance; the command parameter is ignored.
        /// </summary>
        public ICommand DismissCommand => _dismissCommand ?? (_dismissCommand = new DelegateCommand(parameter =>
                                              {
                                                  Close();
                                              }));

        public Rect FocusRectangle
        {
            get => (Rect)GetValue(FocusRectangleProperty);
            set => SetValue(FocusRectangleProperty, value);
        }

        private void GuideWindow_Closing(object sender, CancelEventArgs e)
        {
            // This is the only place the flag is set, so it covers both the dismiss command and
            // the window's own close button.
            GuideManager.Manager.HasShown = true;
        }
    }
}
