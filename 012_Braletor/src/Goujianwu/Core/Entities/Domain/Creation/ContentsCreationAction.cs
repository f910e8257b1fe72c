namespace Braletor.Goujianwu.Core.Entities.Domain.Creation
{
	/// <summary>
	/// Batch creation supports copying only.
	/// </summary>
	public enum ContentsCreationAction
	{
		Copy,

		/// <summary>
		/// Other name callers use.
		/// </summary>
		Move = Copy
	}
}
