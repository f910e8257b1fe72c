/*
 * Two user preference flags: whether to show the guide and whether to pop up the upload protocol.
 * There is also a static JsonFileStorage field typed for this class.
 */
using Braletor.Goujianwu.Tools.Storage;

namespace Braletor.Goujianwu.Core.Config
{
	public class UserSettingConfig
	{
		private static JsonFileStorage<UserSettingConfig> _store;

		public bool ShowGuide { get; set; }

		/// <summary>
		/// 标识上传协议是否要弹窗
		/// </summary>
		public bool ShowUploadProtocol { get; set; }
	}
}
