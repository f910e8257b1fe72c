using System;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Options;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class DocumentExtensions
    {
        /// <summary>
        /// Runs the function in a transaction named by the options and commits it; an exception
        /// rolls the transaction back and reaches the caller. Without options the function runs
        /// with no transaction of its own, inside the caller's.
        /// </summary>
        public static T Transaction<T>(this Document document, Func<T> func, TransactionOptions options)
        {
            if (options == null)
            {
                return func();
            }
            using (var transaction = new Transaction(document, options.Name))
            {
                if (options.FailuresPreprocessor != null)
                {
                    transaction.SetFailureHandlingOptions(transaction.GetFailureHandlingOptions().SetFailuresPreprocessor(options.FailuresPreprocessor));
                }
                transaction.Start();
                try
                {
                    var result = func();
                    transaction.Commit();
                    return result;
                }
                catch (Exception)
                {
                    transaction.RollBack();
                    throw;
                }
            }
        }

        /// <summary>
        /// As the function form; returns whether the action ran to its end.
        /// </summary>
        public static bool Transaction(this Document document, Action action, TransactionOptions options)
        {
            return document.Transaction(() =>
            {
                action();
                return true;
            }, options);
        }

        /// <summary>
        /// The key the services keep a document's data under while it is open.
        /// </summary>
        public static string DocumentId(this Document document)
        {
            return document.GetHashCode().ToString();
        }

        /// <summary>
        /// The loaded family of that name, or null.
        /// </summary>
        public static Family FindFamily(this Document document, string familyName)
        {
            return new FilteredElementCollector(document)
                .OfClass(typeof(Family))
                .Cast<Family>()
                .FirstOrDefault(family => family.Name == familyName);
        }

        /// <summary>
        /// Loads the family file; null when Revit does not load it (a family of that name is
        /// there and the load options keep it).
        /// </summary>
        public static Family ImportFamily(this Document document, string familyFilePath, IFamilyLoadOptions loadOptions, bool withTransaction)
        {
            return document.Transaction(() =>
            {
                document.LoadFamily(familyFilePath, loadOptions, out var family);
                return family;
            }, withTransaction ? new TransactionOptions("Import Family") : null);
        }

        /// <summary>
        /// Loads the family file's type of that name; null when it is not loaded.
        /// </summary>
        public static FamilySymbol ImportFamilySymbol(this Document document, string familyFilePath, string familyTypeName, IFamilyLoadOptions loadOptions, bool withTransaction)
        {
            return document.Transaction(() =>
            {
                document.LoadFamilySymbol(familyFilePath, familyTypeName, loadOptions, out var familySymbol);
                return familySymbol;
            }, withTransaction ? new TransactionOptions("Import Family Symbol") : null);
        }

        /// <summary>
        /// Loads the family file and gives its first type; null when the family is not loaded.
        /// </summary>
        public static FamilySymbol ImportFirstFamilySymbol(this Document document, string familyFilePath, IFamilyLoadOptions loadOptions, bool withTransaction)
        {
            return document.ImportFamily(familyFilePath, loadOptions, withTransaction)?.GetFamilySymbols().FirstOrDefault();
        }

        /// <summary>
        /// The type of that name of a family already in the document, or null.
        /// </summary>
        public static FamilySymbol LoadFamilySymbol(this Document document, ElementId familyId, string familyTypeName)
        {
            return (document.GetElement(familyId) as Family)?.GetFamilySymbols().FirstOrDefault(symbol => symbol.Name == familyTypeName);
        }

        /// <summary>
        /// The family type already in the document under that id, or null.
        /// </summary>
        public static FamilySymbol LoadFamilySymbol(this Document document, ElementId familySymbolId)
        {
            return document.GetElement(familySymbolId) as FamilySymbol;
        }
    }
}
