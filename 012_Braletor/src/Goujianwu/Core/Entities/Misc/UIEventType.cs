using System;

namespace Braletor.Goujianwu.Core.Entities.Misc
{
	[Flags]
	public enum UIEventType
	{
		/// <summary>
		/// 未设置。
		/// </summary>
		Unset = -1,

		/// <summary>
		/// 点击。
		/// </summary>
		Click = 1 << 0,

		/// <summary>
		/// 回车。
		/// </summary>
		EnterKey = 1 << 1
	}
}
