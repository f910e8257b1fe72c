namespace Braletor.Goujianwu.Core.AdvancedView
{
    /// <summary>
    /// Names the advanced (enterprise) views are registered and looked up by.
    /// </summary>
    public static class ViewNames
    {
        public const string EnterpriseTemplet = "EnterpriseTemplet";
    }
}
