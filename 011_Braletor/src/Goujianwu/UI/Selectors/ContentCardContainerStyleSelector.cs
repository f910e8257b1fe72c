/*
 * Chooses the item container style in a WPF items control by the runtime type of each bound item,
 * using three styles assigned to its public properties.
 */
using System.Windows;
using System.Windows.Controls;

using Braletor.Goujianwu.UI.CardData;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.ViewModels;

namespace Braletor.Goujianwu.UI.Selectors
{
    internal class ContentCardContainerStyleSelector : StyleSelector
    {
        public Style ContentEntityFacadeContainerStyle { get; set; }

        public Style FeedbackCardDataContainerStyle { get; set; }

        public Style SearchableContentContainerStyle { get; set; }

        /// <summary>
        /// The checks run in order and the first match wins, even if that style property was never
        /// set. An item of none of the three types goes to the base StyleSelector, which returns
        /// null.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is ContentEntityFacade)
            {
                return ContentEntityFacadeContainerStyle;
            }

            if (item is SearchableContentViewModel)
            {
                return SearchableContentContainerStyle;
            }

            if (item is FeedbackCardData)
            {
                return FeedbackCardDataContainerStyle;
            }

            return base.SelectStyle(item, container);
        }
    }
}
