namespace Braletor.Goujianwu.Tools.MVVM
{
    /// <summary>
    /// 为视图解析对应视图模型的解析器接口。
    /// </summary>
    public interface IViewModelResolver
    {
        /// <summary>
        /// 解析指定视图对应的视图模型。
        /// </summary>
        IViewModel Resolve(IView view);
    }
}
