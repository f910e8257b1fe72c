using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Braletor.Goujianwu.Tools.IoC.Attributes;
using Braletor.Goujianwu.Tools.IoC.Interfaces;

namespace Braletor.Goujianwu.Tools.IoC
{
    public class SimpleContainer : IContainer
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The container shared by the whole process.
        /// </summary>
        public static IContainer Container { get; } = new SimpleContainer();

        private ConcurrentDictionary<Type, Func<object>> Factories { get; } = new ConcurrentDictionary<Type, Func<object>>();

        private static ConcurrentDictionary<Type, PropertyInfo[]> InjectedProperties { get; } = new ConcurrentDictionary<Type, PropertyInfo[]>();

        public void Register(Type serviceType, Func<object> factory, bool singleton)
        {
            Factories[serviceType] = singleton ? Once(factory) : factory;
        }

        public object GetService(Type serviceType)
        {
            return Factories.TryGetValue(serviceType, out var factory) ? factory() : null;
        }

        public T GetService<T>()
        {
            return GetService(typeof(T)) is T service ? service : default(T);
        }

        public object CreateInstance(Type type)
        {
            var constructor = type.GetConstructors(InstanceMembers)
                .Where(c => c.GetParameters().All(p => Factories.ContainsKey(p.ParameterType)))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                throw new InvalidOperationException($"No constructor of {type} has only registered parameter types");

            var instance = constructor.Invoke(constructor.GetParameters().Select(p => GetService(p.ParameterType)).ToArray());
            InjectProperties(instance);
            return instance;
        }

        public void InjectProperties(object instance)
        {
            foreach (var property in InjectedProperties.GetOrAdd(instance.GetType(), FindInjectedProperties))
            {
                if (property.GetValue(instance) == null)
                    property.SetValue(instance, GetService(property.PropertyType));
            }
        }

        /// <summary>
        /// Walks the base types too, since their private properties are not inherited members.
        /// </summary>
        private static PropertyInfo[] FindInjectedProperties(Type type)
        {
            var properties = new List<PropertyInfo>();
            for (var current = type; current != null; current = current.BaseType)
            {
                properties.AddRange(current.GetProperties(InstanceMembers | BindingFlags.DeclaredOnly)
                    .Where(p => p.CanWrite && p.IsDefined(typeof(InjectAttribute), true)));
            }
            return properties.ToArray();
        }

        /// <summary>
        /// Runs the factory on the first call and returns its result from then on. A factory that
        /// throws is tried again on the next call.
        /// </summary>
        private static Func<object> Once(Func<object> factory)
        {
            var gate = new object();
            var created = false;
            object instance = null;
            return () =>
            {
                lock (gate)
                {
                    if (!created)
                    {
                        instance = factory();
                        created = true;
                    }
                    return instance;
                }
            };
        }
    }
}
