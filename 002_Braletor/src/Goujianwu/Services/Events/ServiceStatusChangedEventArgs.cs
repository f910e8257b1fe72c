using Braletor.Goujianwu.Tools.Rest;
using System;

namespace Braletor.Goujianwu.Services.Events
{
	/// <summary>
	/// 服务状态变化事件参数
	/// </summary>
	public class ServiceStatusChangedEventArgs : EventArgs
	{
		/// <summary>
		/// 创建<see cref="ServiceStatusChangedEventArgs"/>实例
		/// </summary>
		/// <param name="status">当前网络状态</param>
		internal ServiceStatusChangedEventArgs(ServiceStatus status)
		{
			// Stores the service status passed in; the property name says network but it holds a
			// ServiceStatus value.
			CurrentNetworkStatus = status;
		}

		/// <summary>
		/// 当前服务状态
		/// </summary>
		public ServiceStatus CurrentNetworkStatus { get; }
	}
}
