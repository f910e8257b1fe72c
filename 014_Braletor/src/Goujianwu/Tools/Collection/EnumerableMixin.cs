using System.Collections;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Tools.Collection
{
    /// <summary>
    /// Reads an untyped sequence (an ItemsControl's source collection, for example) as a sequence of T;
    /// an item of another type throws InvalidCastException.
    /// </summary>
    public static class EnumerableMixin
    {
        public static IEnumerable<T> AsEnumerable<T>(this IEnumerable source)
        {
            foreach (var item in source)
            {
                yield return (T)item;
            }
        }
    }
}
