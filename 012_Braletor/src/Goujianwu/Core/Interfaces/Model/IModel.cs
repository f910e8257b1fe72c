/*
 * Declares the base identity for models: a read-only EntityId and a settable Name.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface IModel
    {
        EntityId Id { get; }

        string Name { get; set; }
    }
}
