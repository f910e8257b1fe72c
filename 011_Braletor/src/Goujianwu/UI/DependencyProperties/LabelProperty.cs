/*
 * Holds two attached properties for labels: an ICommand registered as GotSelected, and a bool
 * IsSelected that defaults to false. Neither registration has a change callback, so these
 * accessors only store and read values on the target object. Any reaction to a change has to come
 * from bindings or triggers that use them.
 */
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Utilities;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
  internal static class LabelProperty
  {
    /// <summary>
    /// The command is stored as given, with no default value, so it reads as null until set.
    /// Nothing in this class executes it.
    /// </summary>
    public static DependencyProperty GotSelected =
      DependencyProperty.RegisterAttached("GotSelected", typeof (ICommand),
        typeof (LabelProperty), new System.Windows.PropertyMetadata());

    public static ICommand GetGotSelected(DependencyObject dependencyObject)
    {
      return (ICommand) dependencyObject.GetValue(GotSelected);
    }

    public static void SetGotSelected(DependencyObject dependencyObject, ICommand command)
    {
      dependencyObject.SetValue(GotSelected, command);
    }

    public static DependencyProperty IsSelectedProperty =
      DependencyProperty.RegisterAttached("IsSelected", typeof (bool), typeof (LabelProperty),
                                          new UIPropertyMetadata(false));

    public static bool GetIsSelected(DependencyObject dependencyObject)
    {
      return (bool)dependencyObject.GetValue(IsSelectedProperty);
    }
    public static void SetIsSelected(DependencyObject dependencyObject, bool selected)
    {
      dependencyObject.SetValue(IsSelectedProperty, selected);
    }
  }
}
