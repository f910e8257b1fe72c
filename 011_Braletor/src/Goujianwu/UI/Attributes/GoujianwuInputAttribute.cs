using System;

namespace Braletor.Goujianwu.UI.Attributes
{
    /// <summary>
    /// Marks a class whose properties form an input form; Label is the form's caption.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class GoujianwuInputAttribute : Attribute
    {
        public string Label { get; set; }
    }
}
