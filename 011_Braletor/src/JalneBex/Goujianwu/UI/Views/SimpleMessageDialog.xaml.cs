using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Braletor.JalneBex.Goujianwu.UI.Views
{
    /// <summary>
    /// SimpleMessageDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SimpleMessageDialog : ModalWindow, Interfaces.IView, INotifyPropertyChanged
    {
        public SimpleMessageDialog(string message,string header,ImageSource icon = null)
        {
            // Set before InitializeComponent because the XAML bindings read these get-only values,
            // and PropertyChanged is never raised to refresh them.
            Message = message;
            Header = header;
            TypeIcon = icon;
            InitializeComponent();
            InitializeLayout();
        }

        public string Header { get; }

        public string Message { get; }

        public ImageSource TypeIcon { get; }

        #region event

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        private void InitializeLayout()
        {
            var templateFactory = new FrameworkElementFactory(typeof(Label));
            templateFactory.SetValue(ContentProperty, Header);
            templateFactory.SetValue(FontSizeProperty, 14D);
            templateFactory.SetValue(ForegroundProperty, new SolidColorBrush { Color = Color.FromRgb(0xCC, 0xCC, 0xCC) });
            templateFactory.SetValue(VerticalContentAlignmentProperty, VerticalAlignment.Center);
            TitleTemplate = new DataTemplate() { VisualTree = templateFactory };
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // ActualHeight exists only after layout, hence Loaded. E.g. 60 px text, 30 px title
            // bar, 50, and 15+15 margins give 170.
            Height = MessageContent.ActualHeight + TitlebarHeight + 50 + MessageGrid.Margin.Top + MessageGrid.Margin.Bottom;
        }
    }
}
