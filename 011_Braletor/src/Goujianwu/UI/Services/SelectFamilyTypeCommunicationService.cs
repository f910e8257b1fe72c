/*
 * Specializes NamedPipeIPCServer with SelectFamilyTypeService as its type argument and adds no
 * members.
 */
namespace Braletor.Goujianwu.UI.Services
{
    using Braletor.Goujianwu.IPC;

    class SelectFamilyTypeCommunicationService : NamedPipeIPCServer<SelectFamilyTypeService>
    {
    }
}
