/*
 * The base for commands built from JSON dictionaries. Initialize reads the shared display fields,
 * and each subclass supplies its own CreateCommand.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Input;

namespace Braletor.RalreNix.Commands.Dynamic
{
    [DataContract]
    internal abstract class GoujianwuUICommand
    {
        internal abstract ICommand CreateCommand();

        /// <summary>
        /// The cast means jsonObj must be a string-keyed dictionary. A missing key gives null, not
        /// an exception.
        /// </summary>
        protected dynamic GetValue(dynamic jsonObj, string key)
        {
            var obj = (IDictionary<string, object>)jsonObj;
            if (!obj.ContainsKey(key))
            {
                return null;
            }

            return obj[key];
        }

        internal virtual void Initialize(object jsonObj)
        {
            // A key that is missing sets the property to null, which replaces the "" default.
            // Values go into string properties through dynamic conversion, so a non-string JSON
            // value fails at runtime.
            Thumbnail = GetValue(jsonObj, "thumbnail");
            Title = GetValue(jsonObj, "title");
            ToolTip = GetValue(jsonObj, "tooltip");
        }

        internal string Thumbnail { get; set; } = "";
        internal string Title { get; set; } = "";
        internal string ToolTip { get; set; } = "";
    }
}
