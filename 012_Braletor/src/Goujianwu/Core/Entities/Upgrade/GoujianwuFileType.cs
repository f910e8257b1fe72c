/*
 * File kinds: -1 for unknown, then entrance, executive, library, manifest and plugin as 0 to 4.
 */
namespace Braletor.Goujianwu.Core.Entities.Upgrade
{
	public enum GoujianwuFileType
	{
		Unknown = -1,
		Entrance = 0,
		Executive = 1,
		Library = 2,
		Manifest = 3,
		Plugin = 4
	}
}
