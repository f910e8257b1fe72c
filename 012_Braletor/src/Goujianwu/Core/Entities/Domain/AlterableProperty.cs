namespace Braletor.Goujianwu.Core.Entities.Domain
{
	/// <summary>
	/// Which property an alteration changes.
	/// </summary>
	public enum AlterableProperty
	{
		Name,
		Parent,

		/// <summary>
		/// Other names callers use.
		/// </summary>
		ParentId = Parent,
		ParentContentId = Parent
	}
}
