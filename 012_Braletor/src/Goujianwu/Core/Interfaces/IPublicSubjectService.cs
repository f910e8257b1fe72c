/*
 * Declares one asynchronous lookup of subject names, filtered by ListSubjectOptions.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IPublicSubjectService
    {
        Task<string[]> GetSubjects(ListSubjectOptions options);
    }
}
