namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// The download result.
    /// </summary>
    internal class DownloadResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadResult"/> class.
        /// </summary>
        /// <param name="status">
        /// The status.
        /// </param>
        /// <param name="localPath">
        /// The local path.
        /// </param>
        internal DownloadResult(DownloadStatus status, string localPath = "")
        {
            // A localPath left out defaults to empty rather than null.
            this.Status = status;
            this.LocalPath = localPath;
        }

        /// <summary>
        /// Gets the local path.
        /// </summary>
        internal string LocalPath { get; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        internal DownloadStatus Status { get; }
    }
}
