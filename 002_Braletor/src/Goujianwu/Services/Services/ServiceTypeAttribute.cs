/*
 * An attribute that tags its target with one ServiceType value, set in the constructor.
 */
using System;
namespace Braletor.Goujianwu.Services.Services
{
    internal class ServiceTypeAttribute : Attribute
    {
        internal ServiceTypeAttribute(ServiceType type) { ServiceType = type; }
        internal ServiceType ServiceType { get; private set; }
    }
}
