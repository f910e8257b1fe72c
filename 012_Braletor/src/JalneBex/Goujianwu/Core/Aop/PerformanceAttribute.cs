/*
 * An aspect attribute named "Performance" that times intercepted calls. Before stores the current
 * time under the call's definition Id, and After subtracts it, removes the entry and logs the
 * elapsed TimeSpan at Info level.
 */
using Braletor.JalneBex.Goujianwu.Tools.Aop;
using Braletor.JalneBex.Goujianwu.Tools.Aop.Definitions;
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Braletor.JalneBex.Goujianwu.Core.Aop
{
    public class PerformanceAttribute : AopMethodAttribute, IAopIntercept
    {
        public PerformanceAttribute() : base("Performance")
        {
        }

        public void Before(AopDefinition definition)
        {
            // IDictionary.Add throws if this Id is already pending, so one Id can't be timed twice
            // at once.
            this.StartTimes.Add(definition.Id, DateTime.Now);
        }

        public void OnException(Exception exception)
        {
        }

        public void After(AopDefinition definition)
        {
            DateTime now = DateTime.Now;
            // Without a recorded start nothing is logged; e.g. start 10:00:00.000 and end
            // 10:00:01.250 log "Time:00:00:01.2500000".
            if (this.StartTimes.ContainsKey(definition.Id))
            {
                DateTime time2 = this.StartTimes[definition.Id];
                this.StartTimes.Remove(definition.Id);
                LogBroadcaster.Broadcaster.Info($"Time:{now - time2}");
            }
        }

        private IDictionary<Guid, DateTime> StartTimes { get; } = new ConcurrentDictionary<Guid, DateTime>();

        string IAopIntercept.AspectName
        {
            get
            {
                return base.AspectName;
            }
        }
    }
}
