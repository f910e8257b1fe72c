namespace Braletor.Goujianwu.Tools.Network
{
    /// <summary>
    /// 描述网络状态的枚举类型，被 <see cref="Network.NetworkStatusManager"/> 使用
    /// </summary>
    public enum NetworkStatus:uint
    {
        /// <summary>
        /// 当前网络处于离线状态
        /// </summary>
        Offline,
        /// <summary>
        /// 当前网络处于在线状态
        /// </summary>
        Online
    }
}
