namespace Braletor.Goujianwu.Tools.DependencyManage
{
    /// <summary>
    /// 依赖属性
    /// </summary>
    interface IComputeProperty
    {
        /// <summary>
        /// 更新依赖属性依赖的源对象后触发更新
        /// </summary>
        void Update();
    }
}
