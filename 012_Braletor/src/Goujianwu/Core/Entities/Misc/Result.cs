namespace Braletor.Goujianwu.Core.Entities.Misc
{
	/// <summary>
	///     操作结果。
	/// </summary>
	public enum Result
	{
		/// <summary>
		/// Success is 0, so a default Result reads as Success.
		/// </summary>
		Success,

		Failure
	}
}
