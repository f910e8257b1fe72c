/*
 * Marks a class as the fallback implementation of the given interface, which
 * GoujianwuDependency.CreateDefaultInstance finds through reflection.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.Core.DependencyInjection
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultImplementationAttribute : Attribute
    {
        public DefaultImplementationAttribute(Type interfaceType)
        {
            Interface = interfaceType;
        }
        public Type Interface { get; }
    }
}
