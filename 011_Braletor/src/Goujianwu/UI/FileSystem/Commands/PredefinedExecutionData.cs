using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Commands
{
    // What the commands registered under the predefined names record about one execution, for
    // the handlers registered under the same names.

    public class CopyToExecutionData : ExecutionData
    {
        public bool IsBatch { get; set; }
    }

    public class DeleteExecutionData : ExecutionData
    {
        public bool IsBatch { get; set; }
    }

    public class MakeDirectoryExecutionData : ExecutionData
    {
        /// <summary>
        /// The directory the new one was made in.
        /// </summary>
        public EntityId DirectoryId { get; set; }
    }

    public class MoveToExecutionData : ExecutionData
    {
        public bool IsBatch { get; set; }
    }

    public class OpenDirectoryExecutionData : ExecutionData
    {
        /// <summary>
        /// The number of items the opened directory listed.
        /// </summary>
        public int ResultCount { get; set; }

        public DirectoryItem TargetDirectory { get; set; }
    }

    /// <summary>
    /// A paste moves the items when they were cut and copies them when they were copied.
    /// </summary>
    public class PasteExecutionData : ExecutionData
    {
        public bool? IsFromCopied { get; set; }

        public bool? IsFromCut { get; set; }

        public FileSystemItem[] SourceItems { get; set; }
    }

    public class RefreshExecutionData : ExecutionData
    {
    }

    public class SearchExecutionData : ExecutionData
    {
        public string Keyword { get; set; }

        public int ResultCount { get; set; }
    }

    public class ViewDetailExecutionData : ExecutionData
    {
        public FileSystemItem Item { get; set; }
    }
}
