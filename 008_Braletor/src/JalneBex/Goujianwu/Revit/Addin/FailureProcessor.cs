using Autodesk.Revit.DB;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin
{
    /// <summary>
    /// Used to process revit failure modal dialog, handled by TransactionGroup
    /// </summary>
    internal class FailureProcessor : IFailuresProcessor
    {
        /// <inheritdoc />
        public FailureProcessingResult ProcessFailures(FailuresAccessor data)
        {
            // Continue accepts the current failure state without deleting warnings or rolling
            // back.
            return FailureProcessingResult.Continue;
        }

        /// <inheritdoc />
        public void Dismiss(Document document) { }
    }
}
