namespace Braletor.Goujianwu.Tools.OS
{
    /// <summary>
    /// 指示字节转换中字节数量所处的单位
    /// </summary>
    public enum MemoryUnit : sbyte
    {
        /// <summary>
        /// 表示未知的单位
        /// </summary>
        Invalid = 0x00,
        /// <summary>
        /// 单位：字节
        /// </summary>
        Bytes,
        /// <summary>
        /// 单位：KB
        /// </summary>
        Kilobytes,
        /// <summary>
        /// 单位：MB
        /// </summary>
        Megabytes,
        /// <summary>
        /// 单位：GB
        /// </summary>
        Gigabytes,
        /// <summary>
        /// 单位：TB
        /// </summary>
        Terabytes
    }
}
