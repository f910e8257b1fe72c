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
		Latest = 3,

		/// <summary>
		/// Other names callers use, then the orders only the enterprise lists offer.
		/// </summary>
		Default = General,
		DownloadCount = MostlyUsed,
		ByDownloads = MostlyUsed,
		ByDownloadCountDescending = MostlyUsed,
		CreateTimeDescending = Latest,
		CreatedTimeDescending = Latest,
		Publish = Latest,
		DownloadCountInWeek = 4,
		CreateTimeAscending = 5,
		UpdateTimeDescending = 6,
		UpdateTimeAscending = 7,
		DownloadTime = 8
	}
}
