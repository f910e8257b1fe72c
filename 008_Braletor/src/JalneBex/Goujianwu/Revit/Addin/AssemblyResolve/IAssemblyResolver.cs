/*
 * Contract for a named resolver that maps a requested assembly name to a loaded assembly.
 */
using System.Reflection;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin.AssemblyResolve
{
    public interface IAssemblyResolver
    {
        string GetName();
        Assembly Resolve(AssemblyName assemblyName);
    }
}
