/*
 * Adds attached behaviours to PasswordBox elements, whose password cannot be bound directly. With
 * IsMonitoring on, every PasswordChanged event copies the length, the text and a has-password flag
 * into attached properties. PasswordText binds two way, so a view model can both read and set the
 * password. KeyUp and Activated on the hosting window refresh IsCapsLocked from the Win32 keyboard
 * state. A non-blank PromptText paints the prompt as a grey label in the box's background while
 * the box is unfocused and empty, and clears it while the box is focused.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.Specialized.Controls;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
  public class PasswordBoxProperty : DependencyObject
  {
    /// <summary>
    /// No change callback is attached. Only the handlers below write this value, always from
    /// CapsLockStatus.
    /// </summary>
    public static DependencyProperty IsCapsLockedProperty =
      DependencyProperty.RegisterAttached("IsCapsLocked", typeof(bool), typeof(PasswordBoxProperty),
        new UIPropertyMetadata());

    [DllImport("user32.dll")]
    public static extern int GetKeyboardState(byte[] pbKeyState);

    /// <summary>
    /// Index of the caps lock entry in the 256-byte buffer that GetKeyboardState fills.
    /// </summary>
    const int CapsLockKey = 0x14;

    public static readonly DependencyProperty IsMonitoringProperty =
      DependencyProperty.RegisterAttached(
        "IsMonitoring", typeof(bool),
        typeof(PasswordBoxProperty), new UIPropertyMetadata(false, OnIsMonitoringChanged));

    public static readonly DependencyProperty HasPasswordProperty =
      DependencyProperty.RegisterAttached(
        "HasPassword", typeof(bool),
        typeof(PasswordBoxProperty), new UIPropertyMetadata(false));

    public static readonly DependencyProperty PasswordLengthProperty =
      DependencyProperty.RegisterAttached(
        "PasswordLength", typeof(int),
        typeof(PasswordBoxProperty), new UIPropertyMetadata(0));

    /// <summary>
    /// An empty string is the default. A value coming from the binding is written into the box, and
    /// the caret is then placed using PasswordLength.
    /// </summary>
    public static readonly DependencyProperty PasswordTextProperty =
      DependencyProperty.RegisterAttached(
        "PasswordText", typeof(string),
        typeof(PasswordBoxProperty), new FrameworkPropertyMetadata("", (o, e) =>
        {
          var pb = o as PasswordBox;
          if (pb == null)
          {
            return;
          }
          pb.Password = (string) e.NewValue;
          // PasswordLength is kept equal to the password's length by PasswordChanged while
          // monitoring is on. That puts the caret after the last character, for example at index 5
          // for a five-character password.
          pb.Select(GetPasswordLength(pb), 0);
        })
        { BindsTwoWayByDefault = true });

    /// <summary>
    /// The default is empty, so no prompt handlers are hooked until a non-blank text is set.
    /// </summary>
    public static readonly DependencyProperty PromptTextProperty =
      DependencyProperty.RegisterAttached(
        "PromptText", typeof(string),
        typeof(PasswordBoxProperty), new UIPropertyMetadata("", PromptTextPropertyChanged));

    public static bool GetHasPassword(DependencyObject obj)
    {
      return (bool)obj.GetValue(HasPasswordProperty);
    }

    public static void SetHasPassword(DependencyObject obj, bool value)
    {
      obj.SetValue(HasPasswordProperty, value);
    }

    public static bool GetIsCapsLocked(DependencyObject obj)
    {
      return (bool)obj.GetValue(IsCapsLockedProperty);
    }

    public static void SetIsCapsLocked(DependencyObject obj, bool value)
    {
      obj.SetValue(IsCapsLockedProperty, value);
    }

    /// <summary>
    /// Turning monitoring on hooks PasswordChanged and the window's KeyUp and Activated events. It
    /// looks for the window first with Window.GetWindow, then through UserControlProperty for the
    /// nearest UserControl ancestor. Turning it off unhooks them, finding the window with
    /// TryFindParent&lt;Window&gt; instead.
    /// </summary>
    private static void OnIsMonitoringChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      var passwordBox = obj as PasswordBox;
      if (passwordBox == null)
      {
        return;
      }
      if ((bool)e.NewValue)
      {
        passwordBox.PasswordChanged += PasswordChanged;
        // HasPassword is seeded here so that it is already correct for a box that holds a password
        // before its first keystroke.
        PasswordBoxProperty.SetHasPassword(passwordBox, passwordBox.Password.Length > 0);

        var window = Window.GetWindow(obj);
        if (window == null)
        {
          window = UserControlProperty.GetHostingWindow(TreeHelper.TryFindParent<UserControl>(obj));
        }
        // If neither lookup finds a window, only the password tracking is active and IsCapsLocked
        // is not refreshed by window events.
        if (window != null)
        {
          window.KeyUp += Window_KeyUp;
          window.Activated += Window_Activated;
        }
      }
      else
      {
        passwordBox.PasswordChanged -= PasswordChanged;

        var window = TreeHelper.TryFindParent<Window>(obj);
        if (window != null)
        {
          window.KeyUp -= Window_KeyUp;
          window.Activated -= Window_Activated;
        }
      }
    }

    public static bool GetIsMonitoring(DependencyObject obj)
    {
      return (bool)obj.GetValue(IsMonitoringProperty);
    }

    public static void SetIsMonitoring(DependencyObject obj, bool value)
    {
      obj.SetValue(IsMonitoringProperty, value);
    }

    public static int GetPasswordLength(DependencyObject obj)
    {
      return (int)obj.GetValue(PasswordLengthProperty);
    }

    public static void SetPasswordLength(DependencyObject obj, int value)
    {
      obj.SetValue(PasswordLengthProperty, value);
    }

    public static string GetPasswordText(DependencyObject obj)
    {
      return (string)obj.GetValue(PasswordTextProperty);
    }

    public static void SetPasswordText(DependencyObject obj, string value)
    {
      obj.SetValue(PasswordTextProperty, value);
    }

    public static string GetPromptText(DependencyObject obj)
    {
      return (string)obj.GetValue(PromptTextProperty);
    }

    public static void SetPromptText(DependencyObject obj, string value)
    {
      obj.SetValue(PromptTextProperty, value);
    }

    /// <summary>
    /// Reads the whole keyboard state into a new 256-byte buffer on every call. It reports true
    /// only when the caps lock byte equals exactly 1.
    /// </summary>
    public static bool CapsLockStatus
    {
      get
      {
        byte[] bits = new byte[256];
        GetKeyboardState(bits);

        return (bits[CapsLockKey] == 1);
      }
    }


    /// <summary>
    /// GotFocus and LostFocus share this handler. It refreshes the caps flag, then hides the prompt
    /// while the box is focused. On losing focus it shows the prompt again if the password is
    /// blank.
    /// </summary>
    private static void PasswordBox_FocusChanged(object sender, RoutedEventArgs routedEventArgs)
    {
      PasswordBox passwordBox = sender as PasswordBox;
      if (passwordBox == null)
      {
        return;
      }

      PasswordBoxProperty.SetIsCapsLocked(passwordBox, PasswordBoxProperty.CapsLockStatus);

      if (passwordBox.IsFocused)
      {
        ShowPromptText(passwordBox, "", false);
      }
      else
      {
        ValidatePromptTextVisibility(passwordBox);
      }
    }

    private static void PasswordBoxOnPasswordChanged(object sender, RoutedEventArgs routedEventArgs)
    {
      PasswordBox passwordBox = sender as PasswordBox;
      if (passwordBox == null)
      {
        return;
      }

      PasswordBoxProperty.SetIsCapsLocked(passwordBox, PasswordBoxProperty.CapsLockStatus);

      ValidatePromptTextVisibility(passwordBox);
    }

    /// <summary>
    /// This handler is hooked only while IsMonitoring is true.
    /// </summary>
    private static void PasswordChanged(object sender, RoutedEventArgs e)
    {
      PasswordBox passwordBox = sender as PasswordBox;
      if (passwordBox == null)
      {
        return;
      }

      // These three setters run on every keystroke. Setting PasswordText here also re-enters its
      // callback, which writes the same password back and moves the caret to PasswordLength, so
      // the length is set first.
      PasswordBoxProperty.SetPasswordLength(passwordBox, passwordBox.Password.Length);
      PasswordBoxProperty.SetPasswordText(passwordBox, passwordBox.Password);
      PasswordBoxProperty.SetHasPassword(passwordBox, passwordBox.Password.Length > 0);
    }

    /// <summary>
    /// Handlers are hooked only when the new text is non-blank. The Loaded handler captures the
    /// prompt text as it was at this change and shows it only if the password is blank when the box
    /// loads.
    /// </summary>
    private static void PromptTextPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (!string.IsNullOrWhiteSpace(e.NewValue?.ToString()))
      {
        var passwordBox = sender as PasswordBox;
        if (passwordBox == null)
        {
          return;
        }

        passwordBox.PasswordChanged += PasswordBoxOnPasswordChanged;
        passwordBox.GotFocus += PasswordBox_FocusChanged;
        passwordBox.LostFocus += PasswordBox_FocusChanged;
        //  Display prompt message on load
        passwordBox.Loaded += (p, a) => ShowPromptText(passwordBox, e.NewValue.ToString(), string.IsNullOrWhiteSpace(passwordBox.Password));
      }
    }

    /// <summary>
    /// Shows the prompt by replacing the control's Background with a brush that draws a label, or
    /// hides it by setting the background to Transparent. For example, focusing a box with an empty
    /// password hides the prompt, and leaving it still empty shows the prompt again.
    /// </summary>
    private static void ShowPromptText(Control box, string text, bool show)
    {
      if (show)
      {
        var visual = box;
        // The label copies the box's font settings and takes its size from ActualWidth and
        // ActualHeight at this moment. With Stretch set to None, the brush keeps the label's own
        // size, aligned left and centred vertically.
        var b = new VisualBrush(new Label
        {
          Content = text,
          FontSize = box.FontSize,
          FontFamily = box.FontFamily,
          FontStyle = box.FontStyle,
          FontWeight = box.FontWeight,
          FontStretch = box.FontStretch,
          Foreground = new SolidColorBrush(Color.FromRgb(100, 100, 100)),
          VerticalAlignment = VerticalAlignment.Center,
          VerticalContentAlignment = VerticalAlignment.Center,
          HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
          Width = box.ActualWidth,
          Height = box.ActualHeight,
          Background = Brushes.Transparent
        }) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center };
        visual.Background = b;
      }
      else
      {
        box.Background = Brushes.Transparent;
      }
    }

    private static void ValidatePromptTextVisibility(PasswordBox pbox)
    {
      // IsNullOrWhiteSpace treats a password of only spaces, such as "  ", as blank, so the prompt
      // stays visible over it.
      ShowPromptText(pbox, PasswordBoxProperty.GetPromptText(pbox), string.IsNullOrWhiteSpace(pbox.Password));
    }

    /// <summary>
    /// Only the first PasswordBox found under the window is updated. A caps lock change made while
    /// another window had focus is picked up when this window is activated again.
    /// </summary>
    private static void Window_Activated(object sender, EventArgs e)
    {
      var window = sender as Window;
      var pb = window == null ? null : TreeHelper.FindChildren<PasswordBox>(window, true).FirstOrDefault();
      if (pb == null)
      {
        return;
      }

      SetIsCapsLocked(pb, CapsLockStatus);
    }

    /// <summary>
    /// Only the caps lock key triggers a refresh. Any other key leaves Handled false, so its
    /// routing continues.
    /// </summary>
    private static void Window_KeyUp(object sender, KeyEventArgs e)
    {
      var window = sender as Window;
      var pb = window == null ? null : TreeHelper.FindChildren<PasswordBox>(window, true).FirstOrDefault();
      if (pb == null)
      {
        return;
      }

      switch (e.Key)
      {
        case Key.Capital:
          SetIsCapsLocked(pb, CapsLockStatus);
          break;
        default:
          e.Handled = false;
          break;
      }
    }
  }
}
