namespace Braletor.Goujianwu.Core.Entities.Domain
{
	/// <summary>
	/// Same numbers as RfaJobStatus without NotTranslated, fitting a signed byte.
	/// </summary>
	public enum ProcessStatus : sbyte
	{
		Prepare = 0,
		Processing = 1,
		Success = 99,
		Failed = -1,

		/// <summary>
		/// Other names callers use; Unknown is a status none of the others describe.
		/// </summary>
		Initialized = Prepare,
		Downloaded = Processing,
		Uploaded = Success,
		Unknown = -2
	}
}
