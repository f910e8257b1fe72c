/*
 * GetModifier returns a per-file modifier that records a user as a parameter or as schema and has
 * a Finish call; RecordUserInfo works directly from a file path.
 */
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IFamilyFileModifier
    {
        void Finish();

        Task<bool> RecordUserAsParameter(string userId, string userName);

        Task<bool> RecordUserAsSchema(string userId, string userName);
    }

    public interface IFamilyFileModifyService
    {
        IFamilyFileModifier GetModifier(string familyFileFullName);

        Task<bool> RecordUserInfo(string familyFileFullName);
    }
}
