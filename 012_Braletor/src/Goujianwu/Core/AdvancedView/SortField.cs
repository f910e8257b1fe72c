namespace Braletor.Goujianwu.Core.AdvancedView
{
    /// <summary>
    /// Server field names a resource list can be sorted by (the "sort_field" query value).
    /// </summary>
    public static class SortField
    {
        public const string CreateTime = "create_time";

        public const string DownloadCount = "download_count";

        public const string DownloadCountInWeek = "download_count_in_week";

        public const string DownloadTime = "download_time";

        public const string UpdateTime = "update_time";
    }
}
