/*
 * A modal window that shows a header, an array of text lines and an optional icon, and sets its
 * height from its message content once loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Misc;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class AlertDialog : ModalWindow
    {
        public AlertDialog(TextLine[] messages, string header, ImageSource icon = null)
        {
            // The values are assigned before InitializeComponent, so the markup reads them when it
            // is built.
            Messages = messages;
            Header = header;
            TypeIcon = icon;
            InitializeComponent();
            InitializeLayout();
        }

        public string Header { get; }

        public TextLine[] Messages { get; }

        public ImageSource TypeIcon { get; }

        private void InitializeLayout()
        {
            // The title is a template that produces a Label with the header text, in light grey at
            // size 14.
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Label));
            factory.SetValue(ContentProperty, Header);
            factory.SetValue(FontSizeProperty, 14D);
            factory.SetValue(ForegroundProperty,
                new SolidColorBrush {Color = Color.FromRgb(204, 204, 204)});
            factory.SetValue(VerticalContentAlignmentProperty, VerticalAlignment.Center);
            TitleTemplate = new DataTemplate {VisualTree = factory};
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // For example, content 100 high, a TitlebarHeight of 30 and margins of 10 and 10 give
            // 100 + 30 + 50 + 20 = 200.
            Height = MessageContent.ActualHeight + TitlebarHeight + 50D +
                     MessageContent.Margin.Top + MessageContent.Margin.Bottom;
        }
    }
}
