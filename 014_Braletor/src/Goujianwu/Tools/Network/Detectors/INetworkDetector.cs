using System;

namespace Braletor.Goujianwu.Tools.Network.Detectors
{
    /// <summary>
    /// 描述网络状态探测器应当具有的内容，允许使用各种各样的方式判断当前网络是否可用
    /// 实现该接口的类可以被注册为 <see cref="Goujianwu.Tools.Network.NetworkStatusManager"/> 所使用的网络探测器
    /// <para/>
    /// 当使用该类型的  <see cref="Goujianwu.Tools.Network.NetworkStatusManager"/> 在每次探测时都会将该类型的无参构造函数作为委托传入<br/>
    /// 至 <see cref="System.Threading.Timer"/> 的构造函数，此时通过实例属性和方法使用的成员变量可能已经被释放，而由静态属性得到的内容
    /// 可伴随该类型的类构造器 <see cref="INetworkDetector"/> 的调用而被创建。
    /// </summary>
    public interface INetworkDetector:IDisposable
    {
        /// <summary>
        /// 使用当前探测器探测网络状态，返回是否为可用
        /// </summary>
        /// <returns>当前网络是否可用</returns>
        bool DetectNetwork();
    }
}
