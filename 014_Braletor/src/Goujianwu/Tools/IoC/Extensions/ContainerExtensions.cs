using System;
using System.Linq;
using System.Reflection;
using Braletor.Goujianwu.Tools.IoC.Attributes;
using Braletor.Goujianwu.Tools.IoC.Interfaces;

namespace Braletor.Goujianwu.Tools.IoC.Extensions
{
    public static class ContainerExtensions
    {
        /// <summary>
        /// Each resolve builds a new T through its constructor.
        /// </summary>
        public static void Register<T>(this IContainer container)
        {
            container.Register(typeof(T), () => container.CreateInstance(typeof(T)), false);
        }

        /// <summary>
        /// Each resolve calls the factory again.
        /// </summary>
        public static void Register<T>(this IContainer container, Func<T> factory)
        {
            container.Register(typeof(T), () => factory(), false);
        }

        public static void Singleton<T>(this IContainer container, T instance)
        {
            container.Register(typeof(T), () => instance, false);
        }

        /// <summary>
        /// The factory runs on the first resolve only.
        /// </summary>
        public static void Singleton<T>(this IContainer container, Func<T> factory)
        {
            container.Register(typeof(T), () => factory(), true);
        }

        public static void Singleton<TService, TImplementation>(this IContainer container) where TImplementation : TService
        {
            container.Register(typeof(TService), () => container.CreateInstance(typeof(TImplementation)), true);
        }

        /// <summary>
        /// Both service types resolve to the same instance.
        /// </summary>
        public static void Singleton<TService1, TService2, TImplementation>(this IContainer container) where TImplementation : TService1, TService2
        {
            container.Singleton<TService1, TImplementation>();
            container.Register(typeof(TService2), () => container.GetService<TService1>(), false);
        }

        /// <summary>
        /// Registers every concrete class of the assembly marked with
        /// <see cref="ServiceImplementationAttribute"/> as the singleton of its service type.
        /// </summary>
        public static void RegisterServiceImplementations(this IContainer container, Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
            {
                var attribute = type.GetCustomAttribute<ServiceImplementationAttribute>();
                if (attribute != null)
                    container.Register(attribute.ServiceType, () => container.CreateInstance(type), true);
            }
        }
    }
}
