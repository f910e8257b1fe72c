/*
 * Declares two attached properties for styling buttons, each with the Get/Set pair XAML needs to
 * use it. CornerRadius defaults to a zero radius on every corner. HoverBackground has no default
 * value, so it reads as null until a style or element sets a brush.
 */
using System.Windows;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
  internal class ButtonProperty
  {
    /// <summary>
    /// ButtonProperty owns this registration. There is no change callback, so setting the value
    /// only stores it on the element for templates to bind to.
    /// </summary>
    internal static DependencyProperty CornerRadiusProperty =
      DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ButtonProperty),
        new PropertyMetadata(new CornerRadius(0)));

    internal static CornerRadius GetCornerRadius(DependencyObject obj)
    {
      return (CornerRadius)obj.GetValue(CornerRadiusProperty);
    }

    internal static void SetCornerRadius(DependencyObject obj, CornerRadius radius)
    {
      obj.SetValue(CornerRadiusProperty, radius);
    }

    internal static DependencyProperty HoverBackgroundProperty =
      DependencyProperty.RegisterAttached("HoverBackground", typeof(Brush), typeof(ButtonProperty),
        new UIPropertyMetadata());

    internal static Brush GetHoverBackground(DependencyObject obj)
    {
      return (Brush)obj.GetValue(HoverBackgroundProperty);
    }

    internal static void SetHoverBackground(DependencyObject obj, Brush value)
    {
      obj.SetValue(HoverBackgroundProperty, value);
    }
  }
}
