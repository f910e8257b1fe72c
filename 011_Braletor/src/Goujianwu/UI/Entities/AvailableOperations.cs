/*
 * Names the actions the UI may offer on items, pinned to explicit values 0 through 13.
 */
namespace Braletor.Goujianwu.UI.Entities
{
	public enum AvailableOperations
	{
		Copy = 0,
		CopyTo = 1,
		Cut = 2,
		MoveTo = 3,
		MakeDirectory = 4,
		Place = 5,
		Rename = 6,
		ViewDetail = 7,
		Delete = 8,
		Paste = 9,
		OpenDirectory = 10,
		Refresh = 11,
		UploadFile = 12,

		UploadDirectory = 13,
	}
}
