namespace Braletor.Goujianwu.Tools.IoC
{
    /// <summary>
    /// 表示一个几鉴屋引擎自定义服务所应当具有的属性和方法
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// 服务的唯一标识
        /// </summary>
        string ServiceId { get; }
        /// <summary>
        /// 服务的名字
        /// </summary>
        string ServiceName { get; }

    }
}
