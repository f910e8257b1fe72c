/*
 * Periodically asks its owner for all cache entries and passes each one at least LifeSpan
 * milliseconds old to SweepAction. Both callbacks should be set before Start. The timer fires at
 * once, then every Interval milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Braletor.JalneBex.Goujianwu.Tools.Logger;

namespace Braletor.JalneBex.Goujianwu.Services.Cache
{
    internal sealed class CacheSweeper
    {
        private int _interval;

        /// <summary>
        /// Defaults to a 120,000 ms interval and a 300,000 ms lifespan.
        /// </summary>
        internal CacheSweeper(int interval = 2 * 60 * 1000) : this(interval, 300 * 1000)
        {
        }

        private ILog Logger { get; } = LogManager.Manager.GetLogger<CacheSweeper>();

        internal CacheSweeper(int interval, int lifeSpan)
        {
            Interval = interval;
            LifeSpan = lifeSpan;
        }

        private Timer Timer { get; set; }

        internal int Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                // After Start this reschedules the timer to fire at once and then every new
                // interval; before Start only the field changes.
                Timer?.Change(0, _interval);
            }
        }

        internal int LifeSpan { get; set; }

        internal Action<RequestCache> SweepAction { get; set; }
        internal Func<List<RequestCache>> GetCaches { get; set; }

        internal void Stop()
        {
            Timer?.Dispose();
        }

        internal void Start()
        {
            Stop();
            // LifeSpan is captured as timer state here, so later changes reach sweeps only after
            // Start is called again.
            Timer = new Timer(Sweep, LifeSpan, 0, Interval);
        }

        private void Sweep(object life)
        {
            try
            {
                Logger.Debug("[Sweeper] Sweeper sets out!");
                var lifeSpan = (int) life;
                var caches = GetCaches?.Invoke();
                caches?.ForEach(cache =>
                {
                    if (cache.IsValid(lifeSpan))
                        return;
                    Logger.Debug($"[Sweeper] Cache swept! {cache.Request.GetType()} which created at {cache.CreateTime:hh:mm:ss tt zz}");
                    SweepAction?.Invoke(cache);
                });
                Logger.Debug("[Sweeper] Sweeper comes back!");
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed sweep leaves the timer running.
                Logger.Error(ex.ToString());
            }
        }
    }
}
