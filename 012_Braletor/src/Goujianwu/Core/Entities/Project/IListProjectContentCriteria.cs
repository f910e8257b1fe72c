/*
 * Paged project-content query made of a keyword, a category with its matching mode, an offset and
 * a count; only the category and the auto-triggered flag are settable.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Entities.Project
{
    public interface IListProjectContentCriteria
    {
        bool AutoTriggered { get; set; }

        CategoryCriteriaMode CategoryCriteriaMode { get; }

        EntityId CategoryId { get; set; }

        int Count { get; }

        string Keyword { get; }

        int Offset { get; }
    }
}
