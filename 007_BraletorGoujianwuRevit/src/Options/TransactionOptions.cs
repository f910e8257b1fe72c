using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Options
{
    /// <summary>
    /// Names the transaction the Document.Transaction extension opens, and the failures
    /// preprocessor it runs with (none when null).
    /// </summary>
    public class TransactionOptions
    {
        public TransactionOptions(string name, IFailuresPreprocessor failuresPreprocessor = null)
        {
            Name = name;
            FailuresPreprocessor = failuresPreprocessor;
        }

        public string Name { get; }

        public IFailuresPreprocessor FailuresPreprocessor { get; }
    }
}
