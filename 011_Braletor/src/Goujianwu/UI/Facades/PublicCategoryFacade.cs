/*
 * Sets the icon colours and the 20-pixel icon size used by public-library category nodes, and
 * turns the model's child categories into child nodes.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    /// <summary>
    /// Category tree item for the public library; children are built lazily and always as further
    /// PublicCategoryFacade instances carrying the same command.
    /// </summary>
    public class PublicCategoryFacade : CategoryFacade
    {
        public PublicCategoryFacade(ICategory model, IRefreshable refreshable = null, ICommand command = null) : base(model, refreshable, command)
        {
            this.Model = model;
            this.Children = null;
        }

        protected override string DisabledHex { get; } = "cccccc";

        protected override string HoveredHex { get; } = "3b3b3b";

        protected override int IconSize { get; } = 20;

        /// <summary>
        /// Disabled and normal share one colour value, so only hovering changes the icon colour.
        /// </summary>
        protected override string NormalHex { get; } = "cccccc";

        protected override List<CategoryFacade> CreateChildren()
        {
            var children = Model.Children;
            if (children == null)
            {
                // A model without children yields null, not an empty list.
                return null;
            }
            return children.Select(c => new PublicCategoryFacade(c, this.DataRefresher, this.Command)).Cast<CategoryFacade>().ToList();
        }
    }
}
