using System;

namespace Braletor.Goujianwu.Tools.MVVM
{
    /// <summary>
    /// Lifecycle hooks correspond to the view's Initialized, Loaded and Unloaded events; View must
    /// be set before TryInvoke or Refresh can reach a dispatcher.
    /// </summary>
    public interface IViewModel
    {
        /// <summary>
        /// 获取此实例的标识符。
        /// </summary>
        string Id { get; }
        /// <summary>
        /// 获取此实例的名称。
        /// </summary>
        string Name { get; }
        /// <summary>
        /// 获取属于此视图模型的视图。
        /// </summary>
        IView View { get; set; }
        /// <summary>
        /// 获取在此视图模型上注册的属性的当前值。
        /// </summary>
        /// <param name="propertyName">属性名称。</param>
        /// <returns>属性的当前值。</returns>
        object GetProperty(string propertyName);
        /// <summary>
        /// 当视图对象完成初始化并可用于使用时激发。
        /// </summary>
        void OnInitialized();
        /// <summary>
        /// 当视图对象的可视化树完成时激发。
        /// </summary>
        void OnLoaded();
        /// <summary>
        /// 当视图对象卸下视图或完成关闭时激发。
        /// </summary>
        void OnUnloaded();
        /// <summary>
        /// 通过使视图失效并强制其重新绘制内容来刷新视图。
        /// </summary>
        void Refresh();
        /// <summary>
        /// 设置在此视图模型上注册的属性包含的值。
        /// </summary>
        /// <param name="propertyName">属性名称。</param>
        /// <param name="value">新的属性值。</param>
        void SetProperty(string propertyName, object value);
        /// <summary>
        /// 使用与视图关联的 System.Windows.Threading.Dispatcher 执行指定的委托。
        /// </summary>
        /// <param name="action">要执行的 Action。</param>
        void TryInvoke(Action action);
    }
}
