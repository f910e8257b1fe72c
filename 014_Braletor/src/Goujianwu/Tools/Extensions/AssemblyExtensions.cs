using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The classes of the assembly that can be instantiated and derive from or implement the
        /// base type.
        /// </summary>
        public static IEnumerable<Type> GetConcreteSubTypesOf(this Assembly assembly, Type baseType) =>
            assembly.GetTypes().Where(type => type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && type != baseType && baseType.IsAssignableFrom(type));
    }
}
