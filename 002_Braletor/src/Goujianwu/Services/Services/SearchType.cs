namespace Braletor.Goujianwu.Services.Services
{
    /// <summary>
    /// Explicit values keep Directory = 0 and File = 1 fixed against reordering.
    /// </summary>
    enum SearchType
    {
        Directory = 0,
        File = 1,
        /// <summary>
        /// A component file (.rfa) found by a search: the File kind.
        /// </summary>
        Content = File,
    }
}
