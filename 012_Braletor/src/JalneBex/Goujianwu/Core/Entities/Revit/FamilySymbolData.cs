/*
 * Names a family and its symbol together with a nullable rfa id.
 */
namespace Braletor.JalneBex.Goujianwu.Core.Entities.Revit {
    public class FamilySymbolData {
        public string FamilyName { get; set; }

        public string FamilySymbolName { get; set; }

        public long? RfaId { get; set; }
    }
}
