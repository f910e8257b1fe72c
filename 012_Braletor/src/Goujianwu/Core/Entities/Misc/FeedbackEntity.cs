/*
 * Feedback with untyped content, a module, a type and a set of string headers that can be filled
 * in a chain through SetHeader.
 */
#region using
using System.Collections.Concurrent;
using Braletor.Goujianwu.Tools.Basic;
#endregion

namespace Braletor.Goujianwu.Core.Entities.Misc
{
    public class FeedbackEntity : BaseEntity
    {
        #region Field
        private ConcurrentDictionary<string, string> _headers;
        #endregion

        #region Constructor
        public FeedbackEntity(EntityId id) : base(id)
        {
        }

        public FeedbackEntity()
        {
        }

        /// <summary>
        /// Copies only Content and Type; Module and the headers start empty in the copy.
        /// </summary>
        public FeedbackEntity(FeedbackEntity entity) : base(entity)
        {
            Content = entity.Content;
            Type = entity.Type;
        }

        #endregion

        #region Properties

        public object Content { get; set; }

        public string Module { get; set; }

        public FeedbackType Type { get; set; }

        public ConcurrentDictionary<string, string> Headers
        {
            get { return _headers ?? (_headers = new ConcurrentDictionary<string, string>()); }
        }

        #endregion

        #region Functions

        public FeedbackEntity SetHeader(string key, string value)
        {
            // Adds or overwrites the key, so SetHeader("a","1").SetHeader("a","2") leaves "a" as
            // "2"; a null key throws ArgumentNullException, and returning this allows chaining.
            Headers.AddOrUpdate(key, k => value, (k, v) => value);
            return this;
        }

        #endregion
    }
}
