using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Braletor.Goujianwu.Tools.Logger.LogBroadcaster
{
    /// <summary>
    /// Logs from code that has no <see cref="LogObject"/> base (static and extension methods);
    /// entries are written under the calling method's type.
    /// </summary>
    public static class Broadcaster
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Error(object o)
        {
            LogManager.Manager.GetLogger(GetCallerType()).Error(o);
        }

        /// <summary>
        /// Frame 0 is this method, frame 1 the Broadcaster member, frame 2 its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Type GetCallerType()
        {
            return new StackTrace().GetFrame(2)?.GetMethod()?.ReflectedType ?? typeof(Broadcaster);
        }
    }
}
