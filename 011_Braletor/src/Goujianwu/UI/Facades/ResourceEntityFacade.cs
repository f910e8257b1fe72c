using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    /// <summary>
    /// A content of an enterprise resource list, with the list that shows it (reloaded after the content
    /// changes).
    /// </summary>
    public class ResourceEntityFacade : ContentEntityFacade
    {
        public ResourceEntityFacade(IContent content, IRefreshable owner) : base(content)
        {
            Owner = owner;
        }

        public IRefreshable Owner { get; }
    }
}
