/*
 * Exposes a nullable Trigger that callers can set before a command runs.
 */
using Braletor.Goujianwu.Services.Entities.Request;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IMultiTrigger
    {
        Trigger? Trigger { get; set; }
    }
}
