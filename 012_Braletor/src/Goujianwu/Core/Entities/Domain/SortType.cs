namespace Braletor.Goujianwu.Core.Entities.Domain
{
	/// <summary>
	/// Order of listed results. The default value is General.
	/// </summary>
	public enum SortType : sbyte
	{
		General = 0,
		MostlyUsed = 1,
		MostlyCollected = 2,
		Latest = 3
	}
}
