/*
 * Task states with explicit values: Failed -1, Pending 0, Running 1, Done 99.
 */
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Events;

namespace Braletor.Goujianwu.UI.Entities
{
    public enum TaskResult
    {
        Failed = -1,
        Pending,
        Running,
        Done = 99
    }
}
