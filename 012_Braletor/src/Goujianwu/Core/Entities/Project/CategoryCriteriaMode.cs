namespace Braletor.Goujianwu.Core.Entities.Project
{
	/// <summary>
	/// Starts at 1, so BelongTo is 2 and zero is no member.
	/// </summary>
	public enum CategoryCriteriaMode
	{
		EqualTo = 1,
		BelongTo,

		/// <summary>
		/// Other names callers use.
		/// </summary>
		Exact = EqualTo,
		Recursive = BelongTo
	}
}
