using System;

namespace Braletor.Goujianwu.Tools.IoC.Interfaces
{
    /// <summary>
    /// Registers factories by service type and resolves services from them.
    /// </summary>
    public interface IContainer
    {
        /// <summary>
        /// Registers the factory for the service type, replacing an earlier registration. A
        /// singleton factory runs once, on the first resolve.
        /// </summary>
        void Register(Type serviceType, Func<object> factory, bool singleton);

        /// <summary>
        /// Resolves the service; default(T) when the type was never registered.
        /// </summary>
        T GetService<T>();

        /// <summary>
        /// Builds the type through its constructor (public or not) with the most parameters that
        /// can all be resolved, then injects its [Inject] properties.
        /// </summary>
        object CreateInstance(Type type);

        /// <summary>
        /// Resolves every [Inject] property of the instance that is still null.
        /// </summary>
        void InjectProperties(object instance);
    }
}
