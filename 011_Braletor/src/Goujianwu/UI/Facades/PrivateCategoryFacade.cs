/*
 * Category tree node for private content. It draws 20-pixel icons in fixed colours and builds its
 * children as PrivateCategoryFacade instances that share its DataRefresher.
 */
using System.Collections.Generic;
using System.Linq;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    internal class PrivateCategoryFacade : CategoryFacade
    {
        public PrivateCategoryFacade(ICategory model, IRefreshable refreshable = null)
            : base(model, refreshable)
        {
        }

        protected override string DisabledHex => "cccccc";

        protected override string HoveredHex => "ffffff";

        protected override int IconSize => 20;

        protected override string NormalHex => "4b4b4b";

        /// <summary>
        /// Returns null when the model has no children; the base Children getter then sets each
        /// child's Parent and Level.
        /// </summary>
        protected override List<CategoryFacade> CreateChildren()
        {
            return Model.Children?.Select(c => new PrivateCategoryFacade(c, DataRefresher)).Cast<CategoryFacade>().ToList();
        }
    }
}
