/*
 * An aspect attribute named "Log". Before each intercepted call it sends the call's definition to
 * the shared log broadcaster at Info level, and OnException logs the thrown exception at Error
 * level; After logs nothing.
 */
using Braletor.JalneBex.Goujianwu.Tools.Aop;
using Braletor.JalneBex.Goujianwu.Tools.Aop.Definitions;
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using System;

namespace Braletor.JalneBex.Goujianwu.Core.Aop
{
    public sealed class LogAttribute : AopMethodAttribute, IAopIntercept
    {
        public LogAttribute() : base("Log")
        {
        }

        public void Before(AopDefinition definition)
        {
            LogBroadcaster.Broadcaster.Info(definition);
        }

        public void OnException(Exception exception)
        {
            LogBroadcaster.Broadcaster.Error(exception);
        }

        public void After(AopDefinition definition)
        {
        }

        /// <summary>
        /// Explicit implementation that returns the name passed to the base constructor, "Log".
        /// </summary>
        string IAopIntercept.AspectName
        {
            get
            {
                return base.AspectName;
            }
        }
    }
}
