/*
 * Declares two attached ImageSource properties for tab items, an icon and a hover icon. Both are
 * registered without metadata or change callbacks, so they read as null until set, and their
 * accessors only store what a style or template binds to.
 */
using System.Windows;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
  public class TabItemProperty
  {
    public static DependencyProperty TabIconProperty =
      DependencyProperty.RegisterAttached("TabIcon", typeof(ImageSource), typeof(TabItemProperty));

    public static DependencyProperty TabIconHoverProperty =
     DependencyProperty.RegisterAttached("TabIconHover", typeof(ImageSource), typeof(TabItemProperty));

    public static ImageSource GetTabIcon(DependencyObject obj)
    {
      return (ImageSource)obj.GetValue(TabIconProperty);
    }

    public static void SetTabIcon(DependencyObject obj, ImageSource value)
    {
      obj.SetValue(TabIconProperty, value);
    }


    public static ImageSource GetTabIconHover(DependencyObject obj)
    {
      return (ImageSource)obj.GetValue(TabIconHoverProperty);
    }

    public static void SetTabIconHover(DependencyObject obj, ImageSource value)
    {
      obj.SetValue(TabIconHoverProperty, value);
    }
  }
}
