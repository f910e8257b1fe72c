/*
 * Builds the outgoing feedback request from a FeedbackEntity. It turns the FeedbackType into a
 * fixed Chinese event label and copies Content, Module and Headers.
 */
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Services.Entities;

namespace Braletor.Goujianwu.Services.Converters
{
    internal class FeedbackConverter : IConverter<RequestFeedbackEntity, FeedbackEntity>
    {
        public FeedbackEntity Convert(RequestFeedbackEntity source)
        {
            return new FeedbackEntity();
        }

        /// <summary>
        /// target must not be null, since its properties are read without a check.
        /// </summary>
        public RequestFeedbackEntity ConvertBack(FeedbackEntity target)
        {
            return new RequestFeedbackEntity
            {
                Content = target.Content,
                EventName = GetEventName(target.Type),
                Module = target.Module,
                Headers=target.Headers
            };
        }

        /// <summary>
        /// Maps each FeedbackType to a fixed label. Any value not listed, including undefined enum
        /// numbers, falls to the default label.
        /// </summary>
        private static string GetEventName(FeedbackType type)
        {
            switch (type)
            {
                case FeedbackType.Installation:
                    return "安装";
                case FeedbackType.Uninstallation:
                    return "卸载";
                case FeedbackType.Upgrade:
                    return "升级";
                case FeedbackType.Placement:
                    return "布置";
                case FeedbackType.Assistant:
                    return "辅助设计";
                // Search and GlobalSearch fall through to one return, so they cannot be told apart
                // by EventName, while GlobalSearchResult gets its own label.
                case FeedbackType.Search:
                case FeedbackType.GlobalSearch:
                    return "搜索";
                case FeedbackType.GlobalSearchResult:
                    return "全局搜索";
                case FeedbackType.Delete:
                    return "删除";
                case FeedbackType.DeleteDir:
                    return "删除文件夹";
                case FeedbackType.NewDir:
                    return "新建文件夹";
                case FeedbackType.Locate:
                    return "定位目录";
                case FeedbackType.Access:
                    return "访问目录";
                case FeedbackType.OpenPath:
                    return "打开本地位置";
                case FeedbackType.SaveAs:
                    return "另存为";
                case FeedbackType.OpenOtherProject:
                    return "载入其他项目";
                default:
                    return "未知";
            }
        }
    }
}
