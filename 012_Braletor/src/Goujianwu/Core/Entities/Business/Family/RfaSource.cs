/*
 * Byte-sized codes for where an Rfa came from: upload, collection or extraction.
 */
namespace Braletor.Goujianwu.Core.Entities.Business.Family
{
	public enum RfaSource : byte
	{
		Upload = 0,
		Collection = 1,
		Extraction = 2
	}
}
