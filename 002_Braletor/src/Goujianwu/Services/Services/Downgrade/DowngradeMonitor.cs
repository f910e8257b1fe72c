/*
 * Tracks one pending downgrade at a time and polls the server until that downgrade ends. Record
 * takes a single boolean lock and schedules the first poll. Each poll runs on a one-shot timer: it
 * reads the stored record, looks up its status through IDowngradeService, and re-arms itself
 * through Schedule while the status stays Waiting. When the status becomes Reported or Error, the
 * record is saved, Reported is raised and the lock is released; ReleaseLock raises UnLocked. A
 * change of user resets the lock and forces an immediate poll of the new user's record.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Services.Services.Downgrade
{
    internal class DowngradeMonitor : LogObject, IDowngradeMonitor, IDisposable
    {
        #region Fields

        /// <summary>
        /// Created lazily by PollingTimer with no due time, so it fires only after a Change call
        /// arms it; Dispose releases it.
        /// </summary>
        private Timer _pollingTimer;

        #endregion

        #region Constructors
        public DowngradeMonitor()
        {
            // On any user change, the lock is cleared and taken again with no data. The timer is
            // then fired at once (due time 0), so the callback reads the record stored for the new
            // user and either resumes polling or releases the lock.
            UseService.UserStatusChanged += (o, e) =>
            {
                try
                {
                    ReleaseLock();
                    GetLock(null);
                    PollingTimer?.Change(0, Timeout.Infinite);
                }
                catch (Exception ex)
                {
                    Error(ex);
                    ReleaseLock();
                }
            };
        }

        #endregion

        #region Public Properties

        private IDowngradeStorage DowngradeStorage
        {
            get { return Container.GetService<IDowngradeStorage>(); }
        }

        public bool IsLocked { get; private set; }

        public Timer PollingTimer
        {
            get
            {
                // Both due time and period are infinite, so the timer stays idle until Schedule or
                // the user-change handler calls Change, and each run fires once.
                return _pollingTimer ?? (_pollingTimer = new Timer(async state =>
            {
                try
                {
                    // Disarms any pending due time first, so the timer fires again only when this
                    // run re-arms it through Schedule.
                    _pollingTimer?.Change(-1, -1);

                    var downgradeData = await DowngradeStorage.Read();
                    // A null result covers both a missing record and a failed read, because
                    // DowngradeStorage.Read returns null on errors; in either case polling stops.
                    if (downgradeData == null)
                    {
                        ReleaseLock();
                        return;
                    }
                    // A record that is already Reported, Error or Cancel needs no polling, so the
                    // lock is simply released with that record.
                    if (downgradeData.Status != DowngradeStatus.Waiting)
                    {
                        ReleaseLock(downgradeData);
                        return;
                    }

                    var downgradeResponse = await Container.GetService<IDowngradeService>().LookUp(downgradeData.Id);
                    // LookUp returns null on any failure, so a failed request counts as one more
                    // attempt, and polling goes on until the strategy gives an infinite interval.
                    if (downgradeResponse == null)
                    {
                        if (!await Schedule(downgradeData))
                        {
                            ReleaseLock(downgradeData);
                        }
                        return;
                    }

                    // update status & name
                    downgradeData.Status = downgradeResponse.Status;
                    downgradeData.Name = downgradeResponse.Name;

                    // Reported and Error end the polling. Any other status goes to Schedule, which
                    // re-arms only while that status is Waiting; otherwise Schedule returns false
                    // and the lock is released without the new status being saved.
                    if (downgradeResponse.Status != DowngradeStatus.Reported &&
                        downgradeResponse.Status != DowngradeStatus.Error)
                    {
                        if (!await Schedule(downgradeData))
                        {
                            ReleaseLock(downgradeData);
                        }
                        return;
                    }

                    // The final status is saved before Reported is raised, so a later Read finds a
                    // finished record and does not resume polling.
                    await DowngradeStorage.Write(downgradeData);
                    Info("report downgrade success or fail");

                    Report(downgradeData);
                    ReleaseLock(downgradeData);
                }
                catch (Exception e)
                {
                    Error(e);
                    // On an exception the timer is disarmed and the lock is released with no data,
                    // which ends this polling run.
                    _pollingTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                    ReleaseLock();
                }
            }, null, Timeout.Infinite, Timeout.Infinite));
            }
        }

        private IUserService UseService
        {
            get { return Container.GetService<IUserService>(); }
        }

        #endregion

        #region Public Methods
        public void Dispose()
        {
            _pollingTimer?.Dispose();
        }

        /// <summary>
        /// Raised by GetLock with the tracked record, or with null when the lock is taken again
        /// after a user change.
        /// </summary>
        public event EventHandler<IDowngradeData> Locked;

        /// <summary>
        /// Returns true once the lock is held and the first poll is armed. Each of these is logged
        /// and returns false: null data, a lock that is already held, or a Schedule refusal (status
        /// not Waiting, or an infinite interval, which also marks the record Cancel).
        /// </summary>
        public async Task<bool> Record(IDowngradeData downgradeData)
        {
            var lockTaken = false;
            try
            {
                if (downgradeData == null)
                {
                    throw new Exception("downgrade data is null");
                }

                // get lock
                if (!GetLock(downgradeData))
                {
                    throw new Exception("fail to get lock");
                }
                lockTaken = true;

                // start polling
                if (!(await Schedule(downgradeData)))
                {
                    throw new Exception($"fail to schedule the downgrade. id: {downgradeData.Id}");
                }

                return true;
            }
            catch (Exception e)
            {
                Error(e);
                // Only a lock taken by this call is released here, because ReleaseLock has no
                // owner check.
                if (lockTaken)
                    ReleaseLock();
                return false;
            }
        }


        public event EventHandler<IDowngradeData> Reported;
        public event EventHandler<IDowngradeData> UnLocked;
        #endregion

        #region Private Methods
        /// <summary>
        /// The lock is a plain flag. While it is set, a second call logs "already locked" and
        /// returns false; Locked is raised only after the flag has been set.
        /// </summary>
        private bool GetLock(IDowngradeData downgradeData)
        {
            try
            {
                if (IsLocked)
                {
                    throw new Exception("already locked");
                }
                IsLocked = true;

                Locked?.Invoke(this, downgradeData);

                return true;
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }
        }

        /// <summary>
        /// Releasing an unlocked monitor returns true without raising UnLocked, so the event fires
        /// at most once per lock even when several paths call this.
        /// </summary>
        private bool ReleaseLock(IDowngradeData downgradeData = null)
        {
            try
            {
                if (!IsLocked)
                    return true;

                IsLocked = false;

                UnLocked?.Invoke(this, downgradeData);
                return true;
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }
        }

        private void Report(IDowngradeData downgradeData)
        {
            Reported?.Invoke(this, downgradeData);
        }

        /// <summary>
        /// Saves the record and arms the timer for the next poll. Returns false for null or
        /// non-Waiting data, and when the strategy says to stop.
        /// </summary>
        private async Task<bool> Schedule(IDowngradeData downgradeData)
        {
            try
            {
                if (downgradeData == null)
                    return false;

                if (downgradeData.Status != DowngradeStatus.Waiting)
                    return false;

                var pollingInterval = await DowngradePollingStrategy.Strategy.GetPollingInterval(downgradeData);
                if (pollingInterval == Timeout.InfiniteTimeSpan)
                {
                    // An infinite interval means stop: the record is saved as Cancel, so later
                    // polls release the lock instead of resuming.
                    downgradeData.Status = DowngradeStatus.Cancel;
                    await DowngradeStorage.Write(downgradeData);
                    Info("stop downgrade polling");
                    return false;
                }

                // The index advances after the interval is chosen, so the next call reads the next
                // entry. With the default config, index 0 gives 40 s and stores 1, then index 1
                // gives 10 s and stores 2.
                downgradeData.PollingIndex++;
                await DowngradeStorage.Write(downgradeData);
                Info($"downgrade polling in {pollingInterval.TotalSeconds} seconds.");

                // Fires once: due after the interval, with an infinite period.
                PollingTimer?.Change(pollingInterval, Timeout.InfiniteTimeSpan);

                return true;
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }
        }
        #endregion
    }
}
