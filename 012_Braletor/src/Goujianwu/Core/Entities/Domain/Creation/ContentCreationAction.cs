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
		Copy
	}
}
