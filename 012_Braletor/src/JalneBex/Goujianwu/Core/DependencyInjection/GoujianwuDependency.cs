/*
 * Creates implementations of an interface from JSON .gd files under the program path, each of
 * which names an assembly, an implementation type and an interface. When no file names the
 * requested interface, the code falls back to the class marked with DefaultImplementationAttribute
 * in a loaded assembly whose name contains "Goujianwu".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using Braletor.JalneBex.Goujianwu.Tools.Text;

namespace Braletor.JalneBex.Goujianwu.Core.DependencyInjection
{
    public class GoujianwuDependency
    {
        /// <summary>
        /// The files are enumerated and parsed again on each use, and GoujianwuRuntime.Initialize
        /// must have run first because CurrentRuntime is read here.
        /// </summary>
        private static IEnumerable<GoujianwuDependency> Dependencies =>
            new DirectoryInfo(GoujianwuRuntime.CurrentRuntime.ProgramPath).EnumerateFiles("*.gd",
                    SearchOption.AllDirectories)
                .Select(file => JsonHelper.Helper.Deserialize<GoujianwuDependency>(File.ReadAllText(file.FullName)));

        public static T CreateDefaultInstance<T>() where T : class
        {
            var type = typeof(T);
            // Takes the first marked type from the first assembly that has one. If none is found,
            // Activator.CreateInstance receives null and throws ArgumentNullException.
            return Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => assembly.FullName.Contains("Goujianwu"))
                .Select(assembly => assembly.GetTypes().Where(t => type.IsAssignableFrom(t)).FirstOrDefault(t => t.GetCustomAttributes(typeof(DefaultImplementationAttribute), false).Cast<DefaultImplementationAttribute>().Any(attr => attr.Interface == type))).FirstOrDefault(t => t != null)) as T;
        }

        public static IEnumerable<T> CreateInstances<T>() where T : class
        {
            var fullName = typeof(T).FullName;
            if (string.IsNullOrEmpty(fullName))
            {
                return new T[0];
            }

            // Interface names are matched as exact, case-sensitive strings, and each match is
            // created with its parameterless constructor from the named assembly.
            var results = Dependencies.Where(gd => fullName.Equals(gd.InterfaceFullName)).Select(gd => Activator.CreateInstance(gd.Assembly, gd.ImplementationFullName).Unwrap()).Cast<T>().ToList();
            // When no .gd file matches, the result holds a single default instance.
            return !results.Any() ? new List<T>{ CreateDefaultInstance<T>() } : results;
        }

        public string Assembly { get; set; }
        public string ImplementationFullName { get; set; }
        public string InterfaceFullName { get; set; }
    }
}
