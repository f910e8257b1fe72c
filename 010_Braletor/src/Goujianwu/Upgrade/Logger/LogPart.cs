namespace Braletor.Goujianwu.Upgrade.Logger
{
    /// <summary>
    /// 日志结构
    /// </summary>
    internal enum LogPart : uint
    {
        /// <summary>
        /// 时间
        /// </summary>
        Time = 0x00,

        /// <summary>
        /// 种类
        /// </summary>
        Kind = 0x01,

        /// <summary>
        /// 日志类型
        /// </summary>
        Type = 0x02,

        /// <summary>
        /// 程序集
        /// </summary>
        Assembly = 0x03,

        /// <summary>
        /// 日志内容
        /// </summary>
        Content = 0x04
    }
}
