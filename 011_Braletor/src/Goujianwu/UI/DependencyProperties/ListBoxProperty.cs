/*
 * Adds attached behaviours to ListBox elements. With MonitorSelection on, each selection change
 * copies the list's SelectedItems into a new List stored in the SelectedItems attached property,
 * which binds two way by default. CanSelect pushes its new value onto each item of the list's
 * source collection. PageSize only hooks or unhooks a size-changed handler. Every callback first
 * checks that the target is a ListBox and does nothing otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.Tools.Collection;
using Braletor.Goujianwu.UI.Facades;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
  internal class ListBoxProperty
  {
    /// <summary>
    /// The default is true and the callback runs only when the value changes, so items are touched
    /// only once CanSelect is set to false or flipped back afterwards.
    /// </summary>
    internal static DependencyProperty CanSelectProperty =
      DependencyProperty.RegisterAttached("CanSelect", typeof(bool),
        typeof(ListBoxProperty), new PropertyMetadata(true, CanSelectChanged));

    public static readonly DependencyProperty PageSizeProperty = DependencyProperty.RegisterAttached("PageSize", typeof(int), typeof(ListBoxProperty), new FrameworkPropertyMetadata(-1, (o, e) =>
    {
      ListBox listBox = o as ListBox;
      if (listBox == null)
      {
        return;
      }
      var val = e.NewValue;
      // Any value other than the default of -1 hooks the handler. Removing before adding keeps a
      // single subscription when the size changes, for example from 10 to 20.
      if (val is int && (int)val != -1) 
      {
        listBox.SizeChanged -= ListBox_SizeChanged;
        listBox.SizeChanged += ListBox_SizeChanged;
      }
      else
      {
        listBox.SizeChanged -= ListBox_SizeChanged;
      }
    })
    { BindsTwoWayByDefault = true });

    public static readonly DependencyProperty MonitorSelectionProperty =
      DependencyProperty.RegisterAttached("MonitorSelection", typeof(bool),
        typeof(ListBoxProperty), new PropertyMetadata(false, (o,e) =>
        {
          var listBox = o as ListBox;
          if (listBox == null)
          {
            return;
          }
          var val = e.NewValue;
          // WPF calls this only when the value really changes, so setting true twice subscribes
          // once. Setting false unsubscribes.
          if (val is bool && (bool)val == true)
          {
            listBox.SelectionChanged += ListBox_SelectionChanged;
          }
          else if(val is bool && (bool)val == false)
          {
            listBox.SelectionChanged -= ListBox_SelectionChanged;
          }
        }));

    /// <summary>
    /// The property is typed as List&lt;object&gt;, and its callback is explicitly null, so it
    /// carries the selection outward and does not react to values written into it.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsProperty =
      DependencyProperty.RegisterAttached("SelectedItems", typeof(List<object>),
        typeof(ListBoxProperty), new FrameworkPropertyMetadata {BindsTwoWayByDefault = true, PropertyChangedCallback = null});

    internal static bool GetCanSelect(DependencyObject obj)
    {
      return (bool)obj.GetValue(CanSelectProperty);
    }
    internal static void SetCanSelect(DependencyObject obj, bool value)
    {
      obj.SetValue(CanSelectProperty, value);
    }

    internal static bool GetMonitorSelection(DependencyObject obj)
    {
      return (bool)obj.GetValue(MonitorSelectionProperty);
    }
    internal static void SetMonitorSelection(DependencyObject obj, bool value)
    {
      obj.SetValue(MonitorSelectionProperty, value);
    }

    public static IEnumerable<object> GetSelectedItems(DependencyObject obj)
    {
      return (IEnumerable<object>)obj.GetValue(SelectedItemsProperty);
    }
    public static void SetSelectedItems(DependencyObject obj, IEnumerable<object> value)
    {
      obj.SetValue(SelectedItemsProperty, value);
    }

    public static int GetPageSize(DependencyObject obj)
    {
      return (int) obj.GetValue(PageSizeProperty);
    }
    public static void SetPageSize(DependencyObject obj, int value)
    {
      obj.SetValue(PageSizeProperty, value);
    }

    private static void ListBox_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      var lb = sender as ListBox;
      if (lb == null)
      {
        return;
      }
      var h = lb.ActualHeight;
      var w = lb.ActualWidth;
    }

    private static void CanSelectChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var lb = sender as ListBox;
      if (!(sender is ListBox))
      {
        return;
      }

      // Items of the source collection are viewed as ContentEntityFacade through AsEnumerable, and
      // each gets the new CanSelect flag. ToList materialises the sequence so that ForEach can run
      // over it.
      lb.Items.SourceCollection.AsEnumerable<ContentEntityFacade>()
        .ToList().ForEach(rfa => rfa.CanSelect = (bool)e.NewValue);
    }

    private static void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var lb = sender as ListBox;
      if (lb == null)
      {
        return;
      }
      // A fresh list is built on every change, so the stored value is always a new reference and
      // the binding is notified even when the number of selected items stays the same.
      SetSelectedItems(lb, lb.SelectedItems.OfType<object>().ToList());
    }
  }
}
