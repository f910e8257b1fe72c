namespace Braletor.Goujianwu.Core.Entities.Domain
{
    /// <summary>
    /// Backed by sbyte; deleted items are marked with -1 rather than 0.
    /// </summary>
    public enum CollectedContentStatus : sbyte
    {
        /// <summary>
        /// 正常
        /// </summary>
        Online = 1,

        /// <summary>
        /// 已删除
        /// </summary>
        Offline = -1
    }
}
