using System;

namespace Braletor.Goujianwu.Tools.Rest
{
    /// <summary>
    /// Route and method of a <see cref="RequestData"/> type. The route is relative to the REST
    /// service's base address; "{0}", "{1}" ... are filled from the Path properties of that index.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class RequestDataAttribute : Attribute
    {
        /// <param name="path">Route, such as "/private/contents/{0}".</param>
        /// <param name="method">HTTP method name, such as "GET" or a <see cref="RequestMethod"/> value.</param>
        /// <param name="usingCache">Whether a reply may be reused for the same request until a forced call.</param>
        /// <param name="cacheKey">Name the cached replies of this request are kept under; the route when empty.</param>
        public RequestDataAttribute(string path, string method, bool usingCache = false, string cacheKey = null)
        {
            Path = path;
            Method = method;
            UsingCache = usingCache;
            CacheKey = cacheKey;
        }

        public string Path { get; }

        public string Method { get; }

        public bool UsingCache { get; }

        public string CacheKey { get; }
    }
}
