namespace Braletor.Goujianwu.Services.Services
{
    /// <summary>
    /// Explicit values keep Directory = 0 and File = 1 fixed against reordering.
    /// </summary>
    enum SearchType
    {
        Directory = 0,
        File = 1,
    }
}
