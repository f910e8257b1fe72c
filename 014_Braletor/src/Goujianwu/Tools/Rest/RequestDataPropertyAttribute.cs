using System;

namespace Braletor.Goujianwu.Tools.Rest
{
    /// <summary>
    /// Marks a property of a <see cref="RequestData"/> as a request parameter. Null values are not
    /// sent. An override's own attribute replaces the one on the overridden property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class RequestDataPropertyAttribute : Attribute
    {
        /// <summary>
        /// Parameter name; the property name when not set. A Body value without alias is the whole
        /// body, Body values with aliases become the members of one JSON object.
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Placeholder index in the route for Path values.
        /// </summary>
        public int Index { get; set; }

        public RequestDataFormat RequestDataFormat { get; set; } = RequestDataFormat.Json;

        public RequestDataType RequestDataType { get; set; } = RequestDataType.Query;
    }
}
