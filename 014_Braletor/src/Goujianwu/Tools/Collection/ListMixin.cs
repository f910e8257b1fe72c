using System.Collections.Generic;

namespace Braletor.Goujianwu.Tools.Collection
{
    /// <summary>
    /// Adds to the list in place and returns it, so appends can be chained.
    /// </summary>
    public static class ListMixin
    {
        public static List<T> Append<T>(this List<T> list, T item)
        {
            list.Add(item);
            return list;
        }

        public static List<T> Append<T>(this List<T> list, IEnumerable<T> items)
        {
            list.AddRange(items);
            return list;
        }
    }
}
