namespace Braletor.Goujianwu.Core.Entities.Business.Family
{
	/// <summary>
	/// Stored as a short. Success is 99 and failures are negative.
	/// </summary>
	public enum RfaJobStatus : short
	{
		NotTranslated = -99,
		Prepare = 0,
		Processing = 1,
		Success = 99,
		Failed = -1,

		/// <summary>
		/// No job was found for the file.
		/// </summary>
		NotFound = -2
	}
}
