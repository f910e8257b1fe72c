/*
 * Holds one cached response with its request and creation time. Identity comes from the request
 * alone, so equal requests share one hash-set slot whatever their data. Refresh swaps the data and
 * restarts the age.
 */
using System;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Cache
{
    internal class RequestCache
    {
        internal RequestCache(RequestData request, object data)
        {
            Request = request;
            Data = data;
            CreateTime = DateTime.Now;
        }

        internal RequestData Request { get; }
        internal object Data { get; private set; }
        internal DateTime CreateTime { get; private set; }

        internal bool IsValid(int duration)
        {
            // Valid while the age is strictly under duration; with 180000, an entry 179 s old
            // passes and one 180 s old fails.
            return DateTime.Now - CreateTime < TimeSpan.FromMilliseconds(duration);
        }

        public override bool Equals(object obj)
        {
            var other = obj as RequestCache;
            return other != null && Equals(other);
        }

        protected bool Equals(RequestCache other)
        {
            return Equals(Request, other.Request);
        }

        internal void Refresh(object data)
        {
            Data = data;
            CreateTime = DateTime.Now;
        }

        public override int GetHashCode()
        {
            // Uses only the request, to agree with Equals; a null request hashes to 0.
            return Request?.GetHashCode() ?? 0;
        }
    }
}
