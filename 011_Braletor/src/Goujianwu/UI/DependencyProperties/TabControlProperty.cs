/*
 * Declares a Visibility value named ShowSearch with a Get/Set pair. It is registered without
 * metadata, so its default is Visibility.Visible, the enum's zero value.
 */
using System.Windows;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
  internal static class TabControlProperty
  {
    internal static DependencyProperty ShowSearchProperty =
      DependencyProperty.Register("ShowSearch", typeof(Visibility), typeof(TabControlProperty));

    internal static Visibility GetShowSearch(DependencyObject obj)
    {
      return (Visibility)obj.GetValue(ShowSearchProperty);
    }

    internal static void SetShowSearch(DependencyObject obj, Visibility value)
    {
      obj.SetValue(ShowSearchProperty, value);
    }
  }
}
