/*
 * Distinguishes read from write when asking whether an item is accessible.
 */
namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
	public enum FileSystemAccess
	{
		Read,
		Write
	}
}
