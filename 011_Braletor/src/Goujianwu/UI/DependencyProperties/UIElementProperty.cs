/*
 * Registers two attached properties that have no change callbacks: GotSelected holds an ICommand
 * that defaults to null, and IsSelected holds a bool that defaults to false. Each is only stored
 * and read through its Get and Set pair; nothing in this class runs the command or sets the flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.DependencyProperties
{
    class UIElementProperty
    {
        public static ICommand GetGotSelected(DependencyObject dependencyObject)
        {
            return (ICommand)dependencyObject.GetValue(GotSelected);
        }


        public static void SetGotSelected(DependencyObject dependencyObject, ICommand command)
        {
            dependencyObject.SetValue(GotSelected, command);
        }


        /// <summary>
        /// The empty PropertyMetadata gives a null default and no callback.
        /// </summary>
        public static DependencyProperty GotSelected =
        DependencyProperty.RegisterAttached("GotSelected",
        typeof(ICommand),
        typeof(UIElementProperty), new PropertyMetadata());

        public static bool GetIsSelected(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject dependencyObject, bool selected)
        {
            dependencyObject.SetValue(IsSelectedProperty, selected);
        }


        /// <summary>
        /// 元素是否被选中（如ListViewItem、TreeViewItem和TabItem）
        /// </summary>
        public static DependencyProperty IsSelectedProperty =
        DependencyProperty.RegisterAttached("IsSelected",
        typeof(bool),
        typeof(UIElementProperty),
        new UIPropertyMetadata(false));
    }
}
