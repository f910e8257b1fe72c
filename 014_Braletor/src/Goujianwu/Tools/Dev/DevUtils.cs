/*
 * Lazily creates one shared instance whose Delay waits asynchronously only under Release; that
 * instance is built with Debug, so its Delay returns false at once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Threading;

namespace Braletor.Goujianwu.Tools.Dev
{
    public class DevUtils
    {
        private static DevUtils _debug;

        private DevUtils(Configuration config)
        {
            Config = config;
        }

        public static DevUtils Debug => _debug ?? (_debug = new DevUtils(Configuration.Debug));

        private Configuration Config { get; }

        public async Task<bool> Delay(int seconds)
        {
            switch (Config)
            {
                case Configuration.Debug:
                    return false;
                case Configuration.Release:
                    // A one-shot timer fires after the given seconds, completes the task with
                    // true, and then stops and disposes itself.
                    return await TaskCreator.Run<bool>(tcs =>
                    {
                        Timer timer = null;
                        timer = new Timer(state =>
                        {
                            tcs.TrySetResult(true);
                            // The timer variable may still be null if the callback runs before the
                            // assignment above finishes, for example with a zero delay.
                            timer?.Change(Timeout.Infinite, Timeout.Infinite);
                            timer?.Dispose();
                        }, null, TimeSpan.FromSeconds(seconds), TimeSpan.FromMilliseconds(Timeout.Infinite));
                    });
                default:
                    return false;
            }
        }

        private enum Configuration
        {
            Invalid = 0,
            Debug = 1,
            Release = 2,
        }
    }
}
