namespace Braletor.Goujianwu.Core.Resource.v1
{
    /// <summary>
    /// Whether a v1 resource query reads from the resource database (the "data house").
    /// </summary>
    public enum ResourceDataBase
    {
        No,
        Yes
    }
}
