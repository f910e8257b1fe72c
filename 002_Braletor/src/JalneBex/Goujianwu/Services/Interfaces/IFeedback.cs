/*
 * External service for sending feedback: a module, a type, the desktop version and any content
 * object.
 */
using Braletor.JalneBex.Goujianwu.Services.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Interfaces
{
    /// <summary>
    /// 勾件屋反馈接口
    /// </summary>
    public interface IFeedback : IGoujianwuExternalService
    {
        #region Public Methods ...
        void Feedback(FeedbackModule module, FeedbackType type, string desktopVersion, object content);
        #endregion
    }
}
