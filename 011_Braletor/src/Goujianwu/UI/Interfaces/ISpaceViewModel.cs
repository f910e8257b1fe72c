/*
 * A refreshable view model that exposes the identifier of its space.
 */
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Interfaces
{
    internal interface ISpaceViewModel : IViewModel, IRefreshable
    {
        EntityId SpaceId { get; }
    }
}
