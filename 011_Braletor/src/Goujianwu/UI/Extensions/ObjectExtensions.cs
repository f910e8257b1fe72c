using System;

namespace Braletor.Goujianwu.UI.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs the setup on the object and returns the object, so it can be set up inside an expression.
        /// </summary>
        public static T Self<T>(this T obj, Action<T> setup)
        {
            setup(obj);
            return obj;
        }
    }
}
