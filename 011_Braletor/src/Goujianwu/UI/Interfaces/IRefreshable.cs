namespace Braletor.Goujianwu.UI.Interfaces
{
    /// <summary>
    /// Something whose data can be reloaded: as it stands (force: even when loaded already), or from
    /// its first page.
    /// </summary>
    public interface IRefreshable
    {
        void Refresh(bool force = true);

        void RefreshToFirstPage();
    }
}
