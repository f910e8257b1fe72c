/*
 * Declares a model with a read-only nullable Sort and a Source string.
 */
namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface ISearchableContent : IModel
    {
        double? Sort { get; }

        string Source { get; }
    }
}
