/*
 * Adapts a category model tree into category facades for the project view, supplying its own hex
 * strings and a 20-unit icon size to the base facade. Child facades are built recursively from the
 * model's children, and each child reuses this facade's refresher and command.
 */
using System.Collections.Generic;
using System.Linq;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    public class ProjectCategoryFacade : CategoryFacade
    {
        public ProjectCategoryFacade(ICategory model, IRefreshable refreshable = null,
            System.Windows.Input.ICommand command = null) : base(model, refreshable, command)
        {
            Model = model;
            Children = null;
        }


        protected override string DisabledHex { get; } = "cccccc";

        protected override string HoveredHex { get; } = "3b3b3b";

        protected override int IconSize { get; } = 20;

        protected override string NormalHex { get; } = "cccccc";


        protected override List<CategoryFacade> CreateChildren()
        {
            var children = Model.Children;
            // A model with no children yields null rather than an empty list.
            if (children == null) return null;

            return children.Select(c => new ProjectCategoryFacade(c, DataRefresher, Command)).Cast<CategoryFacade>()
                .ToList();
        }
    }
}
