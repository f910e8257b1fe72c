using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Revit.Commands
{
    /// <summary>
    /// Lets the ribbon commands record a click through the registered click record service;
    /// nothing is recorded while none is registered.
    /// </summary>
    public static class ModulesClickRecordService
    {
        public static void TryRecordClick(string moduleName)
        {
            SimpleContainer.Container.GetService<IModulesClickRecordService>()?.TryRecordClick(moduleName);
        }
    }
}
