#region using
using System;
using System.IO;
using Braletor.Goujianwu.Core.Entities.Domain;
#endregion

namespace Braletor.Goujianwu.Core.Entities.Upload
{
    /// <summary>
    /// An upload of one local file. Size is read once here; if the file does not exist at that
    /// moment, Size stays 0 and is not refreshed.
    /// </summary>
    public class UploadEntity : BaseEntity
    {
        #region Constructor
        public UploadEntity(long? parentId, string path)
        {
            SourceFilePath = path;
            if (File.Exists(path))
            {
                Size = new FileInfo(path).Length;
            }
            // Local time of creation, not UTC.
            CreateTime = DateTime.Now;
            ParentId = parentId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The category the file is uploaded into (uploads to the enterprise spaces); null elsewhere.
        /// </summary>
        public long? CategoryId { get; set; }

        public long? ContentId { get; set; }

        public DateTime CreateTime { get; set; }

        public long? ParentId { get; set; }

        public ProcessStatus ProcessStatus { get; set; }

        public int Progress { get; set; }

        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the source file path.
        /// </summary>
        /// <value>The source file path.</value>
        public string SourceFilePath { get; set; }

        public UploadStatus Status { get; set; }

        #endregion
    }
}
