using System;

namespace Braletor.Goujianwu.Tools.Logger
{
    /// <summary>
    /// Marks a class whose members write to the log through its <see cref="LogObject"/> base.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ImplementLogAttribute : Attribute
    {
    }
}
