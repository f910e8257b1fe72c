using System;

namespace Braletor.Goujianwu.Core.Entities.Upload
{
	/// <summary>
	/// Upload states numbered 0 to 5, stored as a signed byte.
	/// </summary>
	[Flags]
	public enum UploadStatus : sbyte
	{
		Analyzing = 0,
		Uploading = 1,
		Pending = 2,
		Failed = 3,
		FileNotExist = 4,
		Uploaded = 5,

		/// <summary>
		/// Other names callers use for the same states; a queued upload whose file is gone is
		/// interrupted.
		/// </summary>
		Queueing = Pending,
		Downloading = Uploading,
		Completed = Uploaded,
		UploadFailed = Failed,
		Interrupt = FileNotExist
	}
}
