using System;
using System.Threading;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Common;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class SemaphoreSlimExtensions
    {
        /// <summary>
        /// Waits for the semaphore; disposing the result releases it, so it fits a using block.
        /// </summary>
        public static async Task<IDisposable> LockAsync(this SemaphoreSlim semaphore)
        {
            await semaphore.WaitAsync().ConfigureAwait(false);
            return new Disposable(() => semaphore.Release());
        }
    }
}
