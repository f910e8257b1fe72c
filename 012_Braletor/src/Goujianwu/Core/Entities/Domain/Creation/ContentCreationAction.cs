namespace Braletor.Goujianwu.Core.Entities.Domain.Creation
{
	/// <summary>
	/// Kind of single-content creation.
	/// </summary>
	public enum ContentCreationAction
	{
		MakeDirectory,
		Upload,
		Collect,
		Copy,

		/// <summary>
		/// Other names callers use for the same actions.
		/// </summary>
		Directory = MakeDirectory,
		Create = MakeDirectory,
		NewAndPopulate = MakeDirectory,
		File = Upload,
		CreateFile = Upload,
		Analysis = Collect,
		Clone = Collect
	}
}
