/*
 * Asynchronously picks one type name from a family's list of type names.
 */
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Interfaces
{
    internal interface ISelectFamilyTypeService
    {
        Task<string> SelectFamilyType(string family, string[] familyTypes);
    }
}
