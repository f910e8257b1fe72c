/*
 * Picks the data template for each bound item by its runtime type, checking the same three types
 * in the same order as the container style selector.
 */
using System.Windows;
using System.Windows.Controls;

using Braletor.Goujianwu.UI.CardData;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.ViewModels;

namespace Braletor.Goujianwu.UI.Selectors
{
    internal class ContentCardDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ContentEntityFacadeDataTemplate { get; set; }

        public DataTemplate FeedbackCardDataTemplate { get; set; }

        public DataTemplate SearchableContentDataTemplate { get; set; }

        /// <summary>
        /// The first matching type check returns its template, even if that property is null; other
        /// items fall to DataTemplateSelector's base method, which returns null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ContentEntityFacade)
            {
                return ContentEntityFacadeDataTemplate;
            }

            if (item is SearchableContentViewModel)
            {
                return SearchableContentDataTemplate;
            }

            if (item is FeedbackCardData)
            {
                return FeedbackCardDataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
