/*
 * Contract for a named resolver with a priority that returns an assembly for a requested name.
 */
using System.Reflection;

namespace Braletor.Goujianwu.Revit.AddIn.AssemblyResolve
{
    public interface IAssemblyResolver
    {
        string GetName();

        int GetPriority();

        Assembly Resolve(AssemblyName assemblyName);
    }
}
