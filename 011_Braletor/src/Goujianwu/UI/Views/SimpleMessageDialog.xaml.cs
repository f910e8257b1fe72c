/*
 * A modal message window exposes its message, alignment, button texts and visibility, and icon as
 * properties that raise PropertyChanged whenever they are set. When the window loads, it builds
 * the title template from the current Title and sizes its height to fit the measured message.
 * Title must be set before Loaded fires, because its value is copied once into the template.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// SimpleMessageDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SimpleMessageDialog : ModalWindow, IView, INotifyPropertyChanged
    {
        /// <summary>
        /// These fields keep their defaults (null, false, TextAlignment.Left) until the caller
        /// assigns the matching property.
        /// </summary>
        private string _cancelButtonText;
        private string _confirmButtonText;
        private string _message;
        private TextAlignment _messageAlignment;
        private bool _showCancelButton;
        private bool _showConfirmButton;
        private ImageSource _typeIcon;

        public SimpleMessageDialog()
        {
            // The properties are set after construction (ViewService fills them in); the XAML
            // bindings follow them through PropertyChanged.
            InitializeComponent();
        }

        public string CancelButtonText
        {
            get => _cancelButtonText;
            // Every set raises PropertyChanged, even when the new value equals the old one.
            set { _cancelButtonText = value; OnPropertyChanged(); }
        }

        public string ConfirmButtonText
        {
            get => _confirmButtonText;
            set { _confirmButtonText = value; OnPropertyChanged(); }
        }

        public string Message
        {
            get => _message;
            set { _message = value; OnPropertyChanged(); }
        }

        public TextAlignment MessageAlignment
        {
            get => _messageAlignment;
            set { _messageAlignment = value; OnPropertyChanged(); }
        }

        public bool ShowCancelButton
        {
            get => _showCancelButton;
            set { _showCancelButton = value; OnPropertyChanged(); }
        }

        public bool ShowConfirmButton
        {
            get => _showConfirmButton;
            set { _showConfirmButton = value; OnPropertyChanged(); }
        }

        public ImageSource TypeIcon
        {
            get => _typeIcon;
            set { _typeIcon = value; OnPropertyChanged(); }
        }

        #region event

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// CallerMemberName supplies the calling setter's name, so setting Message raises the event
        /// for "Message"; when nothing is subscribed, the null-conditional call does nothing.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void InitializeLayout()
        {
            var templateFactory = new FrameworkElementFactory(typeof(Label));
            // The Title string is stored as a fixed value rather than a binding, so later changes
            // to Title do not reach the label.
            templateFactory.SetValue(ContentProperty, Title);
            templateFactory.SetValue(FontSizeProperty, 14D);
            templateFactory.SetValue(ForegroundProperty, new SolidColorBrush { Color = Color.FromRgb(0xCC, 0xCC, 0xCC) });
            templateFactory.SetValue(VerticalContentAlignmentProperty, VerticalAlignment.Center);
            // Assigning a new DataTemplate replaces any earlier one, so each run rebuilds the
            // title from the Title value current at that moment.
            TitleTemplate = new DataTemplate() { VisualTree = templateFactory };
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The title is known only once the caller has set it, hence built here.
            InitializeLayout();
            // ActualHeight exists only after layout, hence Loaded. E.g. 60 px text, 30 px title
            // bar, 50, and 15+15 margins give 170.
            Height = MessageContent.ActualHeight + TitlebarHeight + 50 + MessageGrid.Margin.Top + MessageGrid.Margin.Bottom;
        }
    }
}
