/*
 * Keeps a per-feature visit count in a JSON settings file, keyed by feature key and application
 * version, so the UI can tell whether a feature has been seen. VisitFeature reads the list, adds
 * or increments the entry for the current version, and writes it back. IsFeatureVisited reads the
 * same list and tests the count with a selector. Both run under one semaphore, so on this instance
 * a read cannot interleave with another call's read-modify-write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Storage;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Services
{
    [ImplementLog]
    public class FeaturesService : LogObject, IFeaturesService
    {
        /// <summary>
        /// One stored record. The same key can appear once per version string, because VisitFeature
        /// matches on the exact version.
        /// </summary>
        private class FeatureInfo
        {
            public string Key { get; set; }

            public string Version { get; set; }

            public int VisitTimes { get; set; }
        }

        public FeaturesService()
        {
            // Reads can be served from a cache kept for 10 seconds rather than from the file each
            // time.
            Store = new JsonFileStorage<List<FeatureInfo>>(ContentFolder.Default.FeaturesConfigFile, new CacheTimeStrategy<List<FeatureInfo>>
            {
                EnableCache = true,
                CacheTime = TimeSpan.FromSeconds(10),
            });
            Semaphore = new SemaphoreSlim(1, 1);
            // Read once, so every record this instance writes or matches uses the version that was
            // current at construction.
            Version = Runtime.GetGoujianwuVersion();
            VersionComparer = new GoujianwuVersionComparer();
        }

        /// <summary>
        /// The default test is true once the entry has been visited at least once.
        /// </summary>
        private static Func<int, bool> DefaultTimesSelector { get; } = (times) => times > 0;

        private IRuntime Runtime => Container.GetService<IRuntime>();

        private SemaphoreSlim Semaphore { get; }
        private JsonFileStorage<List<FeatureInfo>> Store { get; }
        private string Version { get; }
        private GoujianwuVersionComparer VersionComparer { get; }

        public event EventHandler<string> FeatureChanged;

        public Task<bool> IsFeatureVisited(string key)
        {
            return IsFeatureVisited(key, DefaultTimesSelector);
        }

        public async Task<bool> IsFeatureVisited(string key, Func<int, bool> timesSelector)
        {
            // A null selector falls back to the default, so visited means a count above zero.
            timesSelector = timesSelector ?? DefaultTimesSelector;
            try
            {
                using (await Semaphore.LockAsync())
                {
                    var features = Store.Read();
                    // Takes the first entry in stored order whose key matches and whose version
                    // the comparer ranks at or below the current one, so visits recorded under
                    // earlier versions still count. For example, an entry with count 2 and
                    // selector t => t >= 3 gives false.
                    var featureItem = features?.FirstOrDefault(f =>
                        f.Key == key && VersionComparer.Compare(Version, f.Version) >= 0);
                    return featureItem != null && timesSelector(featureItem.VisitTimes);
                }
            }
            catch (Exception ex)
            {
                Error(ex);
                // Any failure, including a storage read error, is logged and reported as not
                // visited.
                return false;
            }
        }

        public async Task<bool> VisitFeature(string key)
        {
            try
            {
                using (await Semaphore.LockAsync())
                {
                    var features = Store.Read() ?? new List<FeatureInfo>();
                    // This is an exact string match, unlike the comparer used when checking, so a
                    // new version starts its own entry at 1.
                    var featureItem = features.FirstOrDefault(f => f.Key == key && f.Version == Version);
                    if (featureItem == null)
                    {
                        features.Add(new FeatureInfo
                        {
                            Key = key,
                            Version = Version,
                            VisitTimes = 1
                        });
                    }
                    else
                    {
                        featureItem.VisitTimes++;
                    }

                    // Handlers run while the lock is still held and before the updated list is
                    // written to storage.
                    OnFeatureChanged(key);
                    Store.Store(features);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Error(ex);
                return false;
            }
        }

        private void OnFeatureChanged(string key)
        {
            FeatureChanged?.Invoke(this, key);
        }
    }
}
