/*
 * Plain data holding a family name, a symbol name and an optional id.
 */
namespace Braletor.RalreNix.Entities
{
	public  class FamilySymbolData
	{
		public string FamilyName { get; set; }
		public string FamilySymbolName { get; set; }
		public long? RfaId { get; set; }
	}
}
