namespace Braletor.Goujianwu.UI.ViewModels.Enterprise
{
    /// <summary>
    /// 项目文件上传刷新选项类
    /// </summary>
    public class RefreshOptions
    {
        /// <summary>
        /// 是否刷新项目文件到上传备选目录。
        /// </summary>
        public bool IsRefreshingToUploadingDir { get; set; }

        /// <summary>
        /// 是否刷新项目文件到上传文件管理目录。
        /// </summary>
        public bool IsRefreshingUploadingDir { get; set; }
    }
}
