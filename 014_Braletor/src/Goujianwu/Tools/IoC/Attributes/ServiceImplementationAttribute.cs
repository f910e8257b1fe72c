using System;

namespace Braletor.Goujianwu.Tools.IoC.Attributes
{
    /// <summary>
    /// Marks a class as the singleton implementation of the service type when its assembly is
    /// registered through RegisterServiceImplementations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ServiceImplementationAttribute : Attribute
    {
        public ServiceImplementationAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }
}
