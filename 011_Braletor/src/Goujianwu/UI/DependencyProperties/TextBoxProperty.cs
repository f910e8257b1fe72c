/*
 * Adds behaviour to WPF TextBoxes through attached properties. HasText tracks whether the text is
 * non-blank while IsMonitoring is on. PromptText paints a grey hint into the Background while the
 * box is empty and unfocused. CommandHandler runs an ICommand on Enter and keeps IsEnabled in step
 * with its CanExecute. EnableClearButton wraps the box in a Grid together with a clear button. All
 * per-box values live in the attached properties; the static handlers read them back from the
 * sender, so one handler set serves every TextBox.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Braletor.Goujianwu.Tools.Mixins;
using Braletor.Goujianwu.Tools.MVVM;
using Braletor.Goujianwu.UI.AttachedServices;
using Braletor.Goujianwu.UI.Properties;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Utilities;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
    public class TextBoxProperty
    {
        internal static ICommand GetCommandHandler(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandHandlerProperty);
        }

        internal static void SetCommandHandler(DependencyObject obj, ICommand command)
        {
            obj.SetValue(CommandHandlerProperty, command);
        }

        internal static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        internal static void SetCommandParameter(DependencyObject obj, object parameter)
        {
            obj.SetValue(CommandParameterProperty, parameter);
        }

        internal static CornerRadius GetCornerRadius(DependencyObject obj)
        {
            return (CornerRadius)obj.GetValue(CornerRadiusProperty);
        }

        internal static void SetCornerRadius(DependencyObject obj, CornerRadius radius)
        {
            obj.SetValue(CornerRadiusProperty, radius);
        }

        internal static bool GetEnableClearButton(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableClearButtonProperty);
        }

        internal static void SetEnableClearButton(DependencyObject obj, bool parameter)
        {
            obj.SetValue(EnableClearButtonProperty, parameter);
        }

        public static bool GetHasText(DependencyObject obj)
        {
            return (bool)obj.GetValue(HasTextProperty);
        }

        public static void SetHasText(DependencyObject obj, bool value)
        {
            obj.SetValue(HasTextProperty, value);
        }

        public static bool GetIsMonitoring(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMonitoringProperty);
        }

        public static void SetIsMonitoring(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMonitoringProperty, value);
        }

        public static string GetPromptText(DependencyObject obj)
        {
            // A PromptText explicitly set to null is returned as null; the default is an empty
            // string.
            return (string)obj.GetValue(PromptTextProperty);
        }

        public static void SetPromptText(DependencyObject obj, string value)
        {
            obj.SetValue(PromptTextProperty, value);
        }

        /// <summary>
        /// A plain flag with default false and no callback; while IsMonitoring is true it is
        /// written only by TextBoxOnTextChanged.
        /// </summary>
        public static DependencyProperty HasTextProperty =
            DependencyProperty.RegisterAttached("HasText", typeof(bool), typeof(TextBoxProperty));

        /// <summary>
        /// True subscribes TextBoxOnTextChanged and false removes it; HasText is not computed when
        /// monitoring starts, so it keeps its old value until the first text change.
        /// </summary>
        public static DependencyProperty IsMonitoringProperty =
            DependencyProperty.RegisterAttached("IsMonitoring", typeof(bool), typeof(TextBoxProperty),
              new PropertyMetadata(false, (o, e) =>
              {
                  var textBox = o as TextBox;
                  if (textBox != null)
                  {
                      if ((bool)e.NewValue)
                      {
                          textBox.TextChanged += TextBoxOnTextChanged;
                      }
                      else
                      {
                          textBox.TextChanged -= TextBoxOnTextChanged;
                      }
                  }
              }));


        /// <summary>
        /// Defaults to an empty string; the callback acts only on non-blank values, so setting it
        /// blank leaves any earlier prompt handlers and painting in place.
        /// </summary>
        public static DependencyProperty PromptTextProperty =
            DependencyProperty.RegisterAttached("PromptText", typeof(string), typeof(TextBoxProperty),
              new PropertyMetadata("", new PropertyChangedCallback(PromptTextPropertyChanged)));

        internal static DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(TextBoxProperty), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Its callback rewires the Enter handling and the IsEnabled tracking each time a new
        /// command is assigned.
        /// </summary>
        internal static DependencyProperty CommandHandlerProperty = DependencyProperty.RegisterAttached("CommandHandler", typeof(ICommand), typeof(TextBoxProperty),
            new PropertyMetadata(null, CommandHandlerPropertyChanged));

        internal static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached("CommandParameter", typeof(object),
            typeof(TextBoxProperty), new PropertyMetadata(null));

        /// <summary>
        /// Reacts to a new CommandHandler on a TextBox: it drops the KeyUp subscription, then for a
        /// non-null command ties IsEnabled to CanExecuteChanged and subscribes KeyUp again.
        /// </summary>
        internal static void CommandHandlerPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // A null new value clears the handler so Enter runs nothing. The parameter is read
            // once here, so CommandParameter must be set before CommandHandler for CanExecute to
            // see it.
            var command = (ICommand)e.NewValue;
            textBox.KeyUp -= TextBox_KeyUp;
            if (command == null)
            {
                return;
            }
            var parameter = GetCommandParameter(textBox);
            command.CanExecuteChanged += (o, args) =>
            {
                if (GetCommandHandler(textBox) == command)
                {
                    // Disabling the TextBox stops all typing into it, not just Enter, for as long
                    // as the command reports it cannot run.
                    textBox.IsEnabled = command.CanExecute(parameter);
                }
            };

            // Only one KeyUp subscription is kept; CanExecuteChanged handlers of earlier
            // commands stay attached but no longer act.
            textBox.KeyUp += TextBox_KeyUp;
        }

        /// <summary>
        /// Subscribes the text and focus handlers that keep the prompt in sync with the text, then
        /// schedules the first paint for Loaded.
        /// </summary>
        internal static void PromptTextPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.NewValue?.ToString()))
            {
                var textBox = sender as TextBox;
                if (textBox == null)
                {
                    return;
                }

                textBox.TextChanged += TextBox_TextChanged;

                textBox.GotFocus += TextBox_FocusChanged;
                textBox.LostFocus += TextBox_FocusChanged;

                // The first paint waits for Loaded because ActualWidth and ActualHeight, which
                // size the label, are 0 before layout; this closure keeps the value from this
                // change, while later repaints read the current PromptText.
                textBox.Loaded += (t, a) =>
                {
                    ShowPromptText(textBox, e.NewValue.ToString(), string.IsNullOrWhiteSpace(textBox.Text));
                };
            }
        }

        /// <summary>
        /// Draws the prompt by replacing the control's Background: a VisualBrush of a grey label
        /// when show is true, Transparent otherwise, in which case text is ignored.
        /// </summary>
        private static void ShowPromptText(Control textBox, string text, bool show)
        {
            if (show)
            {

                textBox.Background = new VisualBrush(new Label
                {
                    Content = text,
                    FontSize = textBox.FontSize,
                    FontFamily = textBox.FontFamily,
                    FontStyle = textBox.FontStyle,
                    FontWeight = textBox.FontWeight,
                    FontStretch = textBox.FontStretch,
                    Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(100, 100, 100)),
                    VerticalAlignment = VerticalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Width = textBox.ActualWidth, // VisualBrush renders at (0,0), even if the content was specified to be elsewhere eg. by Label.Margin. Therefore force the content to be rendered at the desired size.
                    Height = textBox.ActualHeight,
                    Background = Brushes.Transparent
                })
                {
                    // Stretch None keeps the label at its own size instead of scaling it to the
                    // box; the alignments place it at the left, vertically centred.
                    Stretch = Stretch.None,
                    AlignmentX = AlignmentX.Left,
                    AlignmentY = AlignmentY.Center
                };
            }
            else
            {
                // Hiding sets Transparent, not the Background the box had before, so an earlier
                // Background is not restored.
                textBox.Background = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Serves both GotFocus and LostFocus: the prompt is hidden on entry and, on leaving, shown
        /// again only if the text is blank.
        /// </summary>
        private static void TextBox_FocusChanged(object sender, EventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null)
            {
                return;
            }

            if (textbox.IsFocused)
            {
                ShowPromptText(textbox, "", false);
            }
            else
            {
                ValidatePromptTextVisibility(textbox);
            }
        }

        /// <summary>
        /// Acts on Return only, and is subscribed only while a non-null CommandHandler is set.
        /// </summary>
        private static void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null)
            {
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Pushes the typed Text to its bound source first, so the command sees it even
                // when the binding updates on LostFocus; the call is skipped when Text is not
                // bound.
                textbox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                // The enabled state follows CanExecuteChanged only, so CanExecute is asked here
                // as well, for a command that has not raised it yet.
                var command = GetCommandHandler(textbox);
                var parameter = GetCommandParameter(textbox);
                if (textbox.IsEnabled && command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
            }
        }

        /// <summary>
        /// Also runs while the box is focused, so clearing the text while typing shows the prompt
        /// again even though focus hid it on entry.
        /// </summary>
        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            ValidatePromptTextVisibility(textBox);
        }

        /// <summary>
        /// Names the added button and is used again to find it when the feature is turned off.
        /// </summary>
        private static string ClearButtonName { get; } = "ClearButton";

        /// <summary>
        /// True rebuilds the visual tree around the TextBox; false only looks for the named button
        /// in the parent Grid.
        /// </summary>
        internal static readonly DependencyProperty EnableClearButtonProperty =
            DependencyProperty.RegisterAttached("EnableClearButton", typeof(bool), typeof(TextBoxProperty),
              new PropertyMetadata(false, (o, e) =>
              {
                  // Every failure, including the missing-panel exception and a failed template
                  // lookup, is caught and written to the console, so setting the property does not
                  // throw to the caller.
                  try
                  {
                      var textbox = o as TextBox;
                      if (textbox == null)
                      {
                          return;
                      }
                      if ((bool)e.NewValue)
                      {
                          // The TextBox must be a direct child of a Panel; a TextBox hosted in a
                          // Border or ContentControl raises the exception below.
                          var container = textbox.Parent as Panel;
                          if (container == null)
                          {
                              throw new ArgumentException("Add a panel container to the textbox");
                          }
                          // The grid takes the TextBox's place in the container's children and
                          // its Grid row and column values.
                          var index = container.Children.IndexOf(textbox);
                          // The box is removed before it goes into the grid, because an element
                          // can have only one logical parent.
                          container.Children.Remove(textbox);

                          var grid = new Grid();
                          Grid.SetRow(grid, Grid.GetRow(textbox));
                          Grid.SetColumn(grid, Grid.GetColumn(textbox));
                          Grid.SetRowSpan(grid, Grid.GetRowSpan(textbox));
                          Grid.SetColumnSpan(grid, Grid.GetColumnSpan(textbox));
                          grid.Children.Add(textbox);

                          // Clearing sets Text to empty, which raises TextChanged and so collapses
                          // the button; CanExecute is false for blank or whitespace-only text.
                          var clearCommand = new DelegateCommand(parameter => { textbox.Text = string.Empty; },
                                                                  parameter => !string.IsNullOrWhiteSpace(textbox.Text));

                          var clearbtn = new Button()
                          {
                              Name = ClearButtonName,
                              BorderThickness = new Thickness(0),
                              Command = clearCommand,
                              Template = (ControlTemplate)ResourceUtility.GetResourceDictionary(new Uri("/GarvaVel;component/Styles/ButtonStyle.xaml", UriKind.Relative))["IconButtonTemplate"],
                              ToolTip = "清除内容",
                              Cursor = Cursors.Hand,
                              HorizontalAlignment = HorizontalAlignment.Right,
                              VerticalAlignment = VerticalAlignment.Center
                          };

                          IconService.SetShowIcon(clearbtn, true);
                          IconService.SetIconNormal(clearbtn, ImageMixin.AsImageSource(Resources.wrong_12_8d8d8d, 96, 96));
                          IconService.SetIconActive(clearbtn, ImageMixin.AsImageSource(Resources.wrong_12_8d8d8d, 96, 96));
                          IconService.SetIconWidth(clearbtn, 12);
                          IconService.SetIconHeight(clearbtn, 12);

                          // Added after the TextBox in the same cell, so it is drawn on top, at
                          // the right edge.
                          grid.Children.Add(clearbtn);

                          // Inserting at the saved index keeps the original order among the
                          // panel's children.
                          container.Children.Insert(index, grid);

                          // Visibility is set only here, so a newly added button starts visible;
                          // for example, typing "a" and deleting it collapses the button.
                          textbox.TextChanged += (t, a) =>
                          {
                              clearCommand.RaiseCanExecuteChanged();
                              clearbtn.Visibility = string.IsNullOrWhiteSpace(textbox.Text) ?
                                                     Visibility.Collapsed : Visibility.Visible;
                          };
                      }

                      else
                      {
                          // Turning the feature off removes only the button; the wrapping Grid
                          // stays and the TextBox remains inside it.
                          var parent = textbox.Parent as Grid;
                          var clearbtn = parent?.Children.OfType<Control>().FirstOrDefault(c => c.Name == ClearButtonName);
                          if (clearbtn == null)
                          {
                              return;
                          }

                          parent.Children.Remove(clearbtn);
                      }
                  }
                  catch (Exception ex)
                  {
                      Console.WriteLine(ex);
                  }
              }));

        /// <summary>
        /// Sets HasText only when it differs, so HasText changes only when the text goes from blank
        /// to non-blank or back; whitespace-only text counts as no text.
        /// </summary>
        private static void TextBoxOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            var textbox = sender as TextBox;
            var hastext = !string.IsNullOrWhiteSpace(textbox?.Text);

            if (hastext != GetHasText(textbox))
            {
                SetHasText(textbox, hastext);
            }
        }

        /// <summary>
        /// Reads the current PromptText, so a prompt changed after Loaded appears on the next text
        /// or focus change.
        /// </summary>
        private static void ValidatePromptTextVisibility(TextBox textBox)
        {
            ShowPromptText(textBox, GetPromptText(textBox), string.IsNullOrWhiteSpace(textBox.Text));
        }
    }
}
