/*
 * Kind of a content item, stored as a short: file, directory, or -1 for invalid.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
	public enum ContentType : short
	{
		Invalid = -1,
		File = 0,
		Directory = 1
	}
}
