/*
 * Declares a category tree node: a list of children, a parent id, subjects, and a total count
 * beside a filtered count, both held as long.
 */
using Braletor.Goujianwu.Tools.Basic;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface ICategory : IModel
    {
        List<ICategory> Children { get; set; }

        long FilteredCount { get; set; }

        EntityId ParentId { get; set; }

        string[] Subjects { get; set; }

        long TotalCount { get; set; }
    }
}
