using System.Windows;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// Base of the UI's windows: a window whose title bar height, title template and minimize /
    /// maximize-restore buttons are settings its template reads.
    /// </summary>
    public class BaseWindow : Window
    {
        public static readonly DependencyProperty TitlebarHeightProperty = DependencyProperty.Register(
            "TitlebarHeight", typeof(int), typeof(BaseWindow), new PropertyMetadata(30));

        public static readonly DependencyProperty ShowMinButtonProperty = DependencyProperty.Register(
            "ShowMinButton", typeof(bool), typeof(BaseWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowMaxRestoreButtonProperty = DependencyProperty.Register(
            "ShowMaxRestoreButton", typeof(bool), typeof(BaseWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty TitleTemplateProperty = DependencyProperty.Register(
            "TitleTemplate", typeof(DataTemplate), typeof(BaseWindow), new PropertyMetadata(null));

        public DataTemplate TitleTemplate
        {
            get => (DataTemplate)GetValue(TitleTemplateProperty);
            set => SetValue(TitleTemplateProperty, value);
        }

        public int TitlebarHeight
        {
            get => (int)GetValue(TitlebarHeightProperty);
            set => SetValue(TitlebarHeightProperty, value);
        }

        public bool ShowMinButton
        {
            get => (bool)GetValue(ShowMinButtonProperty);
            set => SetValue(ShowMinButtonProperty, value);
        }

        public bool ShowMaxRestoreButton
        {
            get => (bool)GetValue(ShowMaxRestoreButtonProperty);
            set => SetValue(ShowMaxRestoreButtonProperty, value);
        }
    }
}
