/*
 * Decides how long DowngradeMonitor waits before each status poll, or returns
 * Timeout.InfiniteTimeSpan to stop polling. The single shared instance downloads its settings from
 * a static JSON file and falls back to built-in defaults when the download fails or its values are
 * unusable. The wait is taken from IntervalSequence at the record's PollingIndex, then from
 * DefaultInternal once the sequence is used up. Polling stops once TimeOut seconds have passed
 * since the record's CreateTime.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Serialization;

namespace Braletor.Goujianwu.Services.Services.Downgrade
{
    internal class DowngradePollingStrategy : LogObject
    {
        #region Fields

        private DowngradePollingStrategyConfig _config;

        /// <summary>
        /// The defaults give 40, 10 and 5 seconds for the first three polls, then 5 seconds for
        /// each later poll, and stop 300 seconds after creation.
        /// </summary>
        private readonly DowngradePollingStrategyConfig _defaultConfig = new DowngradePollingStrategyConfig()
        {
            TimeOut = 300,
            IntervalSequence = new[] {40, 10, 5},
            DefaultInternal = 5
        };

        #endregion

        #region Public Properties

        /// <summary>
        /// The private constructor makes this the only instance, so every caller shares the cached
        /// config.
        /// </summary>
        public static DowngradePollingStrategy Strategy = new DowngradePollingStrategy();
        #endregion

        #region Constructors
        private DowngradePollingStrategy()
        {
        }
        #endregion

        #region Public Methods

        public async Task<TimeSpan> GetPollingInterval(IDowngradeData downgradeData)
        {
            try
            {
                if (downgradeData == null)
                    return Timeout.InfiniteTimeSpan;

                if (downgradeData.Status != DowngradeStatus.Waiting)
                    return Timeout.InfiniteTimeSpan;

                var config = await GetConfig();
                if (config == null)
                    return Timeout.InfiniteTimeSpan;

                // timeout
                var totalSeconds = DateTime.Now.Subtract(downgradeData.CreateTime).TotalSeconds;
                if (totalSeconds >= config.TimeOut)
                {
                    Info("downgrade polling time out.");
                    return Timeout.InfiniteTimeSpan;
                }
                if (downgradeData.PollingIndex < 0)
                    return Timeout.InfiniteTimeSpan;

                // interval sequence
                if (config.IntervalSequence != null &&
                    downgradeData.PollingIndex < config.IntervalSequence.Length)
                {
                    return TimeSpan.FromSeconds(config.IntervalSequence[downgradeData.PollingIndex]);
                }

                // default interval
                if (config.DefaultInternal <= 0)
                {
                    return Timeout.InfiniteTimeSpan;
                }
                return TimeSpan.FromSeconds(config.DefaultInternal);
            }
            catch (Exception e)
            {
                // Any failure is logged and treated as a signal to stop polling.
                Error(e);
                return Timeout.InfiniteTimeSpan;
            }
        }

        private async Task<DowngradePollingStrategyConfig> GetConfig()
        {
            // Once set, _config holds either the downloaded config or the default, so later calls
            // return it without downloading again.
            if (_config != null)
                return _config;
            try
            {
                using (var client = new System.Net.WebClient() { Encoding = Encoding.UTF8 })
                {
                    var jsonString = await client
                        .DownloadStringTaskAsync(Container.GetService<IStaticFileService>()
                            .GetStaticFile("/common/revit_cad_downgrade_polling_config.json"));

                    _config = JsonSerializer.GetSerializer().Deserialize<DowngradePollingStrategyConfig>(jsonString);
                    Info("got downgrade polling strategy config from cloud: " +
                         JsonSerializer.GetSerializer().Serialize(_config));
                }
                
            }
            catch (Exception e)
            {
                Error(e);
                _config = null;
            }
            // A downloaded config is replaced as a whole if TimeOut or DefaultInternal is zero or
            // negative; IntervalSequence is not checked.
            if (_config == null || _config.TimeOut <= 0 || _config.DefaultInternal <= 0)
            {
                _config = _defaultConfig;
                Info("use default downgrade polling strategy config: " +
                     JsonSerializer.GetSerializer().Serialize(_config));
            }
            return _config;
        }

        #endregion

        #region Private Classes
        private class DowngradePollingStrategyConfig
        {
            public int DefaultInternal { get; set; }

            public int[] IntervalSequence { get; set; }

            public int TimeOut { get; set; }
        }

        #endregion
    }
}
