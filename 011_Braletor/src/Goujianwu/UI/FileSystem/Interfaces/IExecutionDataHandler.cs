using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// Told what a command did, after each execution that recorded execution data.
    /// </summary>
    public interface IExecutionDataHandler
    {
        void Handle(ExecutionData data, IFileSystemContext context);
    }
}
