/*
 * Supplies search-specific icons for a category tree node; it keeps the base CategoryTreeFacade
 * behavior for the model and icon provider and overrides only the three icon properties with
 * bundled search images at 96 by 96.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;
using Braletor.JalneBex.Goujianwu.Tools.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.Properties;

namespace Braletor.JalneBex.Goujianwu.UI.Facades
{
    public class SearchCategoryFacade : CategoryTreeFacade
    {
        #region Constructors

        /// <summary>
        /// Passes the model and provider straight to the base and adds no state of its own.
        /// </summary>
        public SearchCategoryFacade(CategoryEntity model, IIconProvider provider)
            : base(model, provider)
        {
        }

        #endregion

        #region Specific for one Subclass [icon]

        /// <summary>
        /// Uses the same normal search image as IconNormal, so only the hover state looks
        /// different.
        /// </summary>
        public override System.Windows.Media.ImageSource IconDisabled
        {
            // Each read calls AsImageSource again, because this class keeps no cached image.
            get { return Resources.icon_search_normal.AsImageSource(96, 96); }
        }

        public override System.Windows.Media.ImageSource IconHover
        {
            get { return Resources.icon_search_hover.AsImageSource(96, 96); }
        }

        public override System.Windows.Media.ImageSource IconNormal
        {
            get { return Resources.icon_search_normal.AsImageSource(96, 96); }
        }

        #endregion
    }
}
