using System;

namespace Braletor.Goujianwu.Revit.Attributes
{
    /// <summary>
    /// Marks a property of a schema class as one simple field of the schema.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GoujianwuEntityAttribute : Attribute
    {
        public string FieldName { get; set; }

        public Type DataType { get; set; }
    }
}
