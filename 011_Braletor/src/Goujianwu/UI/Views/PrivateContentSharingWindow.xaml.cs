/*
 * Shows the share link of a net-disk file or folder: its name with an extension added when
 * missing, the remaining valid days, its thumbnail and URL, and a button that copies the URL.
 * Callers go through the static ShowDialog, which reuses one lazily created window, assigns the
 * item and sharing info, resets the copied flag and then opens the window modally. The display
 * properties have no setters of their own and are derived from SharingItem and SharingInfo, so
 * those two setters raise change notifications for every derived property.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.NetDisk;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Annotations;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.DependencyProperties;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.VisualLib.Icons;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// PrivateContentSharingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrivateContentSharingWindow : INotifyPropertyChanged
    {
        #region Fields 私有字段

        // 窗口单例方式展示，保证所有入口需要调用方式统一，且窗口布局不变
        static PrivateContentSharingWindow _dialogInstance = null;
        /// <summary>
        /// Created on first read of CopyToClipboard and then reused.
        /// </summary>
        ICommand _copyToClipboard;
        /// <summary>
        /// Created on first read of CopyUrlToClipboardCommand and then reused.
        /// </summary>
        ICommand _copyUrlToClipboardCommand;

        // 内容分享信息
        INetDiskContentSharingInfo _sharingInfo;

        // 被分享的文件或目录
        FileSystemItemViewModel _sharingItem;

        // 分享Url是否已被复制到剪贴板
        bool _urlCopied = false;

        #endregion

        #region Constructors 构造方法

        /// <summary>
        /// The icon is rendered once as a 96 by 96 image source before the XAML is loaded.
        /// </summary>
        public PrivateContentSharingWindow() : base()
        {
            //设置窗口显示图标
            this.Icon = GjwIcons.GJ.AsImageSource(96, 96);

            InitializeComponent();
        }

        #endregion

        #region Properties 属性

        static PrivateContentSharingWindow DialogInstance
        {
            get
            {
                if (_dialogInstance == null)
                {
                    // Created on first use and flagged through WindowProperty.SetHideOnClosing, so
                    // later ShowDialog calls reuse this same instance.
                    _dialogInstance = new PrivateContentSharingWindow();
                    WindowProperty.SetHideOnClosing(_dialogInstance, true);
                }
                return _dialogInstance;
            }
        }

        public ICommand CopyUrlToClipboardCommand
        {
            get
            {
                if (_copyUrlToClipboardCommand == null)
                {
                    _copyUrlToClipboardCommand = new DelegateCommand(
                        parameter =>
                        {
                            // Copies whatever SharingUrl holds at click time; the command
                            // parameter is ignored. UrlCopied is set afterwards so the view can
                            // show the copied state.
                            CopyToClipboard.Execute(SharingUrl);
                            this.UrlCopied = true;
                        }
                    );
                }
                return _copyUrlToClipboardCommand;
            }
        }

        /// <summary>
        /// 分享内容的有效时长
        /// </summary>
        public string SharingEffectiveDuration
        {
            get
            {
                if (this.SharingInfo == null)
                {
                    return string.Empty;
                }

                // Counts from local DateTime.Now; e.g. 2.6 days left rounds to 3 and gives "3天",
                // while 0.4 gives "0天".
                var duration = this.SharingInfo.ExpirationTime - DateTime.Now;
                double days = Math.Round(duration.TotalDays, 0);
                // Expired links give an empty string, e.g. -0.7 days rounds to -1. Math.Round uses
                // to-even rounding here, so 2.5 days shows as 2.
                if (days < 0)
                {
                    return string.Empty;
                }
                return $"{days}天";
            }
        }

        /// <summary>
        /// 内容分享信息
        /// </summary>
        public INetDiskContentSharingInfo SharingInfo
        {
            get { return _sharingInfo; }
            set
            {
                _sharingInfo = value;
                this.OnPropertyChanged();
                // SharingEffectiveDuration and SharingUrl are read from SharingInfo, so they are
                // announced here for bindings to refresh.
                this.OnPropertyChanged("SharingEffectiveDuration");
                this.OnPropertyChanged("SharingUrl");
            }
        }

        /// <summary>
        /// 被分享的文件或目录
        /// </summary>
        public FileSystemItemViewModel SharingItem
        {
            get { return _sharingItem; }
            set
            {
                _sharingItem = value;
                this.OnPropertyChanged();
                // The thumbnail, name and size are all derived from SharingItem and are announced
                // together.
                this.OnPropertyChanged("SharingItemThumbnail");
                this.OnPropertyChanged("SharingItemName");
                this.OnPropertyChanged("SharingItemSize");
            }
        }

        /// <summary>
        /// 分享内容名称
        /// </summary>
        public string SharingItemName
        {
            get
            {
                // A missing item or a blank name shows as empty text.
                if (string.IsNullOrWhiteSpace(this.SharingItem?.Name))
                {
                    return string.Empty;
                }
                string sharingItemName = this.SharingItem.Name;

                //检查名称中是否包含后缀，不包含时补充
                string extension = Path.GetExtension(sharingItemName);
                //没有后缀的情况
                if (string.IsNullOrWhiteSpace(extension))
                {
                    // Only files get an extension added; a name such as "Door" on a file of type
                    // RfaFamily becomes "Door.rfa", while folders keep their names unchanged.
                    if (this.SharingItem.Item is FileItem fileItem)
                    {
                        // A null result leaves the extension empty, so the name stays as it is.
                        FileType? type = fileItem.FileType.FromValueInt();
                        if (type.HasValue)
                        {
                            switch (type.Value)
                            {
                                case FileType.RfaFamily:
                                    extension = ".rfa";
                                    break;
                                case FileType.RvtProject:
                                    extension = ".rvt";
                                    break;
                                case FileType.Graf:
                                    extension = ".rte";
                                    break;
                            }
                        }

                        // File types with no case in the switch leave the extension empty, and
                        // then nothing is appended.
                        if (!string.IsNullOrWhiteSpace(extension))
                        {
                            sharingItemName += extension;
                        }
                    }
                }
                return sharingItemName;
            }
        }

        /// <summary>
        /// 分享内容大小
        /// </summary>
        public string SharingItemSize
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 分享内容缩略图
        /// </summary>
        public object SharingItemThumbnail
        {
            get
            {
                return this.SharingItem?.Thumbnail;
            }
        }

        /// <summary>
        /// 分享内容Url
        /// </summary>
        public string SharingUrl
        {
            get
            {
                // Null until SharingInfo is set.
                return this.SharingInfo?.SharingUrl;
            }
        }

        /// <summary>
        /// Url是否已复制
        /// </summary>
        public bool UrlCopied
        {
            get { return _urlCopied; }
            // Only the copy command and ShowDialog change this flag.
            private set
            {
                _urlCopied = value;
                OnPropertyChanged("UrlCopied");
            }
        }

        ICommand CopyToClipboard
        {
            get
            {
                if (_copyToClipboard == null)
                {
                    _copyToClipboard = new CopyToClipboardCommand();
                }
                return _copyToClipboard;
            }
        }

        #endregion

        #region Methods 方法列表

        public static void ShowDialog(FileSystemItemViewModel sharingItem, INetDiskContentSharingInfo sharingInfo)
        {
            DialogInstance.SharingItem = sharingItem;
            DialogInstance.SharingInfo = sharingInfo;
            // Resetting here keeps the copied state of an earlier share from appearing for a new
            // one.
            DialogInstance.UrlCopied = false;

            // 显示对话框
            DialogInstance.ShowDialog();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) //感知属性变化 
        {
            // Callers pass names such as "SharingUrl" for derived properties, and the property's
            // own name otherwise.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
