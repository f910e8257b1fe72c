/*
 * Search category node that shows fixed 96 by 96 resource icons instead of provider icons, reusing
 * the normal image for the disabled state.
 */
using System.Windows.Media;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Properties;

namespace Braletor.Goujianwu.UI.Facades
{
    public class SearchCategoryFacade : PublicCategoryFacade
    {
        public SearchCategoryFacade(ICategory model, IRefreshable refreshable)
            : base(model, refreshable)
        {
        }

        public override ImageSource IconDisabled => Resources.icon_search_normal.AsImageSource(96, 96);

        public override ImageSource IconHovered => Resources.icon_search_hover.AsImageSource(96, 96);

        public override ImageSource IconNormal => Resources.icon_search_normal.AsImageSource(96, 96);

        /// <summary>
        /// Needs at least two subjects, so a search category with a single subject reports that it
        /// has none to show.
        /// </summary>
        public override bool HasSubjects => Subjects != null && Subjects.Length > 1;
    }
}
