/*
 * Picks TreeTemplate for collection view models and NormalTemplate for every other item, including
 * null, so nested collections render as trees.
 */
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Selectors
{
    public class LocalContentModuleItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalTemplate { get; set; }
        public DataTemplate TreeTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ViewModels.Local.LocalContentModuleCollectionViewModel)
            {
                return TreeTemplate;
            }
            return NormalTemplate;
        }
    }
}
