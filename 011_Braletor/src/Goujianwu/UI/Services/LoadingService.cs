using System;
using System.Threading;

namespace Braletor.Goujianwu.UI.Services
{
    /// <summary>
    /// Tells whether any view model is loading: each BaseViewModel reports its IsLoading changes here, and
    /// LoadingStatusChanged is raised when Loading turns on or off.
    /// </summary>
    public class LoadingService
    {
        private int _loadingCount;

        public static LoadingService Service { get; } = new LoadingService();

        public bool Loading => _loadingCount > 0;

        public event EventHandler LoadingStatusChanged;

        internal void Report(bool isLoading)
        {
            var count = isLoading ? Interlocked.Increment(ref _loadingCount) : Interlocked.Decrement(ref _loadingCount);
            if (count == (isLoading ? 1 : 0))
            {
                LoadingStatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
