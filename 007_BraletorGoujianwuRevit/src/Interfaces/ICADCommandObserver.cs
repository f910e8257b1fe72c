/*
 * Contract for asking whether any Revit command is running now.
 */
namespace Braletor.Goujianwu.Revit.Interfaces
{
    public interface ICADCommandObserver
    {
        bool IsAnyCommandRunning();
    }
}
