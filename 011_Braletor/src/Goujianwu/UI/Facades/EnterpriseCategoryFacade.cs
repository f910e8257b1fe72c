using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    /// <summary>
    /// Category node of the enterprise spaces (shared components and templates); its children are
    /// enterprise nodes sharing this node's refresher and click command.
    /// </summary>
    public class EnterpriseCategoryFacade : CategoryFacade
    {
        public EnterpriseCategoryFacade(ICategory model, IRefreshable refreshable = null, ICommand command = null)
            : base(model, refreshable, command)
        {
        }

        protected override string DisabledHex => "cccccc";

        protected override string HoveredHex => "3b3b3b";

        protected override int IconSize => 20;

        protected override string NormalHex => "cccccc";

        protected override List<CategoryFacade> CreateChildren()
        {
            return Model.Children?.Select(c => new EnterpriseCategoryFacade(c, DataRefresher, Command)).Cast<CategoryFacade>().ToList();
        }
    }
}
