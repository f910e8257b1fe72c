namespace Braletor.Goujianwu.Core.AdvancedView
{
    /// <summary>
    /// Server sort directions (the "order_type" query value).
    /// </summary>
    public static class SortOrder
    {
        public const string Ascending = "asc";

        public const string Descending = "desc";
    }
}
