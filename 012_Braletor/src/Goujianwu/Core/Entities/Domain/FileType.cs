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

        /// <summary>
        /// Other names callers use; All (no type filter) shares Unknown's value.
        /// </summary>
        All = Unknown,
        Component = Rfa,
        RfaFamily = Rfa,
        Model = Rvt,
        RvtProject = Rvt,
        Template = Rte,
        Graf = Rte
    }
}
