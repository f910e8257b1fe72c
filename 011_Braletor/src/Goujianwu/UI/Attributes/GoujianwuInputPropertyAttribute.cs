using System;

namespace Braletor.Goujianwu.UI.Attributes
{
    /// <summary>
    /// Marks a property as one field of an input form: its caption and whether it may be left empty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public class GoujianwuInputPropertyAttribute : Attribute
    {
        public string Label { get; set; }

        public bool AllowEmpty { get; set; } = true;
    }
}
