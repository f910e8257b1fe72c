/*
 * Declares cache queries by family name, by family and symbol name, or by nullable rfa id. There
 * is also an Init call. GetFamilySymbolId returns a nullable int.
 */
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.RalreNix.Interfaces
{
    internal interface IFamilySymbolCache
    {
        int? GetFamilySymbolId(long? rfaId, string familyTypeName);

        bool HasFamily(string familyName);

        bool HasFamilySymbol(string familyName, string familySymbolName);

        bool HasGoujianwuFamily(long? rfaId, string familyName);

        void Init();
    }
}
