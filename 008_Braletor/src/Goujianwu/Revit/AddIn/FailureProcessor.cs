/*
 * Lets Revit continue past every failure without inspecting or resolving any, and does nothing on
 * dismiss.
 */
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.AddIn
{
    internal class FailureProcessor : IFailuresProcessor
    {
        public void Dismiss(Document document)
        {
        }

        public FailureProcessingResult ProcessFailures(FailuresAccessor data)
        {
            return FailureProcessingResult.Continue;
        }
    }
}
