/*
 * Tags an item with add, delete, update or no change.
 */
namespace Braletor.Goujianwu.UI.Entities
{
	public enum ItemOperation
	{
		Add,
		Delete,
		None,
		Update
	}
}
