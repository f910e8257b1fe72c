namespace Braletor.Goujianwu.Tools.Basic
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

		Failure,

		/// <summary>
		/// Other names callers use for the same two outcomes.
		/// </summary>
		Succeed = Success,
		Succeeded = Success,
		Successful = Success,
		OK = Success,
		Ok = Success,
		Normal = Success,
		Equal = Success,
		Fail = Failure,
		Failed = Failure,
		Error = Failure,
		ArgumentInvalid = Failure
	}
}
