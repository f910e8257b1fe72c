/*
 * Lets a delegate decide how Revit handles transaction failures. A null delegate gives
 * ProceedWithCommit, so the transaction goes on committing without any failure handling.
 */
using System;
using Autodesk.Revit.DB;

namespace Braletor.Galrovio.Revit.FailuresPreprocessors
{
    public class DelegateFailuresPreprocessor : IFailuresPreprocessor
    {

        public DelegateFailuresPreprocessor(Func<FailuresAccessor, FailureProcessingResult> processor)
        {
            Processor = processor;
        }

        private Func<FailuresAccessor, FailureProcessingResult> Processor { get; }
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            return Processor?.Invoke(failuresAccessor) ?? FailureProcessingResult.ProceedWithCommit;
        }
    }
}
