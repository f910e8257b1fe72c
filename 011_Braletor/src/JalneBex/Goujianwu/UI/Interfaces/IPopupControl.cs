namespace Braletor.JalneBex.Goujianwu.UI.Interfaces
{
    /// <summary>
    /// 表示Popup的内容的UserControl视图类应该实现的接口。
    /// </summary>
    public interface IPopupControl
    {
        /// <summary>
        /// 来自UserControl的请求
        /// </summary>
        void Loading();

        /// <summary>
        /// 来自UserControl的消息通知
        /// </summary>
        void Loaded();

        /// <summary>
        /// 来自UserControl的消息通知
        /// </summary>
        void Failed();
    }
}
