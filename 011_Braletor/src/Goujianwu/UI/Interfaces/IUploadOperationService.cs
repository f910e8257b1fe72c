/*
 * Asynchronously supplies the operation entities used to upload a directory or a file.
 */
namespace Braletor.Goujianwu.UI.Interfaces
{
    using Entities;
    using System.Threading.Tasks;

    interface IUploadOperationService
    {
        Task<OperationEntity> GetUploadDirectoryOperation();

        Task<OperationEntity> GetUploadFileOperation();
    }
}
