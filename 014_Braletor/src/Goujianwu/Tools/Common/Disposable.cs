using System;
using System.Threading;

namespace Braletor.Goujianwu.Tools.Common
{
    /// <summary>
    /// Runs the given action on the first Dispose; later calls do nothing.
    /// </summary>
    public class Disposable : IDisposable
    {
        private Action _dispose;

        public Disposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose() => Interlocked.Exchange(ref _dispose, null)?.Invoke();
    }
}
