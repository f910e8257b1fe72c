using System;

using Braletor.JalneBex.Goujianwu.Services.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Events
{
    /// <inheritdoc />
    /// <summary>
    ///     网络状态改变事件参数
    /// </summary>
    public class ServiceStatusChangedEventArgs : EventArgs
    {
        /// <inheritdoc />
        /// <summary>
        ///     网络状态改变事件参数
        /// </summary>
        /// <param name="status">网络当前状态</param>
        internal ServiceStatusChangedEventArgs(ServiceStatus status)
        {
            // The status is fixed at construction; the private setter keeps handlers from changing
            // it.
            CurrentNetworkStatus = status;
        }

        /// <summary>
        ///     网络当前状态
        /// </summary>
        public ServiceStatus CurrentNetworkStatus { get; private set; }
    }
}
