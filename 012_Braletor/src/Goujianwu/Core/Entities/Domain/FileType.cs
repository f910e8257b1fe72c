namespace Braletor.Goujianwu.Core.Entities.Domain
{
    /// <summary>
    /// The values are not in sequence (Rte is 8), so ToValueInt and FromValueInt depend on these
    /// exact numbers.
    /// </summary>
    public enum FileType
    {
        Unknown = 0,
        Rfa = 1,
        Rvt = 2,
        Rte = 8,
    }
}
