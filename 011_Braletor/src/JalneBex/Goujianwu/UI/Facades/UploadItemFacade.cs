/*
 * Wraps one UploadItemModel as a bindable view object. The constructor reads the local file size
 * once. It then subscribes to the shared UploadManager.Manager progress and status events, keeps
 * only events whose model Id matches, and turns them into property-change notifications for
 * derived properties such as the percentages, the status text and the icon. Most properties read
 * straight through to the model. ReUploadCommand lets a failed item be retried through the same
 * manager.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.Tools.Mixins;
using Braletor.JalneBex.Goujianwu.Tools.OS;
using Braletor.JalneBex.Goujianwu.UI.Commands;
using Braletor.JalneBex.Goujianwu.UI.Entities;
using Braletor.JalneBex.Goujianwu.UI.Events;
using Braletor.JalneBex.Goujianwu.UI.Managers;
using Braletor.JalneBex.Goujianwu.UI.Models;

namespace Braletor.JalneBex.Goujianwu.UI.Facades
{
    public class UploadItemFacade : ObservableObject, IFacade<UploadItemModel>
    {
        public ImageSource Thumbnail { get; set; } = Properties.Resources.pic_rfa.AsImageSource(96, 96);
        /// <summary>
        /// Status icons are decoded once at 96×96 and shared by all facades; Uploading and
        /// FileNotExist have no icon, so StatusIcon returns null for them.
        /// </summary>
        private static ImageSource FailedIcon { get; } =
            Properties.Resources.attention.AsImageSource(96, 96);

        private static ImageSource FileNotExistIcon { get; } = null;

        private static ImageSource PendingIcon { get; } = Properties.Resources.wait_16_999999.AsImageSource(96, 96);

        private static ImageSource UploadedIcon { get; } = Properties.Resources.done.AsImageSource(96, 96);

        private static ImageSource UploadingIcon { get; } = null;

        private long _bytesUploaded;


        public UploadItemFacade(UploadItemModel model)
        {
            Model = model;
            // The command ignores items that are not Failed; it zeroes BytesUploaded first, so the
            // percentage restarts at 0% before the model is handed back to Retry.
            ReUploadCommand = new DelegateCommand(parameter =>
            {
                if (Status != UploadStatus.Failed)
                    return;
                BytesUploaded = 0;
                UploadManager.Manager.Retry(Model);
            }, null);

            // FileNotExist skips the size lookup, leaving SizeUnit and SizeValue at their default
            // values, because a missing file has no length to read.
            if (model.Status != UploadStatus.FileNotExist)
            {
                var file = new FileInfo(model.FilePath);
                SizeUnit = file.ChooseProperMemoryUnit();
                SizeValue = file.Size(SizeUnit);
            }
            // The handlers attach to a shared manager, so every facade hears every upload's events
            // and must filter by Id.
            UploadManager.Manager.UploadProgressChanged += (o, e) =>
            {
                if (e.Model.Id == Model.Id)
                    BytesUploaded = e.BytesUploaded;
            };
            UploadManager.Manager.UploadStatusChanged += (o, e) =>
            {
                if (e.Model.Id != Model.Id)
                    return;
                // Status and its dependent properties are computed from the model, so one status
                // change must announce all five names for bindings to refresh.
                OnPropertyChanged("Status");
                OnPropertyChanged("StatusString");
                OnPropertyChanged("IsUploading");
                OnPropertyChanged("StatusIcon");
                OnPropertyChanged("CanRetry");
            };
        }

        public long BytesUploaded
        {
            get { return _bytesUploaded; }
            set
            {
                // Each set raises both percentage notifications, even if the value is unchanged;
                // BytesUploaded raises no notification of its own.
                _bytesUploaded = value;
                OnPropertyChanged("PercentageUploaded");
                OnPropertyChanged("PercentageUploadedString");
            }
        }

        public bool CanRetry => Status == UploadStatus.Failed;

        public DateTime CreateTime => Model.CreateTime;

        /// <summary>
        /// Items from an earlier day show the date; today's items show only the time of day.
        /// </summary>
        public string DisplayCreateTime =>
            Model.CreateTime.ToString(DateTime.Now.Date > Model.CreateTime.Date ? "yyyy-MM-dd" : "HH:mm:ss");

        public string DisplayName
        {
            get
            {
                var name = Name;
                var ext = ".rfa";
                // Names of 15 or more characters are cut to their first 10 plus "..." and ".rfa":
                // "abcdefghijklmn.rfa" (18 chars, 18-4=14≥11) becomes "abcdefghij....rfa".
                if (name.Length - ext.Length >= 11)
                    return name.Substring(0, 10) + "..." + ext;
                return name;
            }
        }

        public string Id => Model.Id;


        public bool IsAnalyzing =>
            ProcessStatus == ProcessStatus.Abort || ProcessStatus == ProcessStatus.UploadingSourceFile;

        public bool IsUploading => Status == UploadStatus.Uploading;

        public string Name => Path.GetFileName(Model.FilePath);

        public double PercentageUploaded
        {
            get
            {
                if (Status == UploadStatus.FileNotExist)
                    return 0;
                // File.Length is read from disk on every call; for example, 512 of 2048 bytes
                // gives 0.25.
                return BytesUploaded * 1.0 / File.Length;
            }
        }


        public string PercentageUploadedString
        {
            get
            {
                // The percentage is rounded to two decimals and capped at 100, so 0.123456 shows
                // as "12.35%".
                var p = Math.Round(PercentageUploaded * 100, 2);
                return $"{(p < 100 ? p : 100)}%";
            }
        }

        public ProcessStatus ProcessStatus
        {
            get { return Model.ProcessStatus; }
            set
            {
                Model.ProcessStatus = value;
                OnPropertyChanged("ProcessStatus");
            }
        }

        public ICommand ReUploadCommand { get; }

        public string Size => $"{Math.Round(SizeValue, 3)} {SizeUnit.GetLabel()}";

        public MemoryUnit SizeUnit { get; }

        public double SizeValue { get; }

        public long SourceFileId
        {
            get { return Model.SourceFileId; }
            set { Model.SourceFileId = value; }
        }


        public UploadStatus Status => Model.Status;

        public ImageSource StatusIcon
        {
            get
            {
                switch (Status)
                {
                    case UploadStatus.Pending:
                        return PendingIcon;
                    case UploadStatus.Uploaded:
                        return UploadedIcon;
                    case UploadStatus.Failed:
                        return FailedIcon;
                    case UploadStatus.Uploading:
                        return UploadingIcon;
                    case UploadStatus.FileNotExist:
                        return FileNotExistIcon;
                }
                return null;
            }
        }

        public string StatusString
        {
            get
            {
                switch (Status)
                {
                    case UploadStatus.Pending:
                        return "等待上传...";
                    case UploadStatus.Uploaded:
                        return "上传完成";
                    case UploadStatus.Failed:
                        return "上传失败";
                    case UploadStatus.Uploading:
                        return "正在上传";
                    case UploadStatus.FileNotExist:
                        return "本地文件不存在";
                }
                return "";
            }
        }

        /// <summary>
        /// A fresh FileInfo is built on each access, so the length reflects the file as it is on
        /// disk at that moment.
        /// </summary>
        private FileInfo File => new FileInfo(Model.FilePath);


        public UploadItemModel Model { get; }
    }
}
