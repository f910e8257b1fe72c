namespace Braletor.JalneBex.Goujianwu.UI.Entities
{
    /// <summary>
    /// 表示数据的操作类型
    /// </summary>
    public enum ItemOperation
    {
        /// <summary>
        /// 添加项
        /// </summary>
        Add,
        /// <summary>
        /// 删除项
        /// </summary>
        Delete,
        /// <summary>
        /// 什么都不做
        /// </summary>
        None,
        /// <summary>
        /// 更新项
        /// </summary>
        Update
    }
}
