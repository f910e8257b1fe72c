using System.ServiceModel;

namespace Braletor.Goujianwu.Communication.Interfaces
{
    /// <summary>
    /// What the host serves to SelectFamilyTypeDialog.exe over its named pipe: the dialog reads the family and its
    /// types of the selection task it was started for, and reports the chosen type back under the same task id.
    /// </summary>
    [ServiceContract]
    public interface ISelectFamilyTypeIPCService
    {
        [OperationContract]
        string GetFamilyName(string id);

        [OperationContract]
        string[] GetFamilyTypes(string id);

        [OperationContract]
        void OnFamilyTypeSelected(string id, string familyType);
    }
}
