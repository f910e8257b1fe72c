using System;

namespace Braletor.Goujianwu.Tools.IoC.Attributes
{
    /// <summary>
    /// Marks a property, public or not, that the container fills with the service of its type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
    }
}
