/*
 * Presents one upload job to the UI: file name, size in a chosen unit, creation time, progress
 * percentage, status text and icon, and a retry command. The constructor resolves the upload
 * service and subscribes to both its single-item and batch change events. Each change is filtered
 * by this item's Id and turned into property-change notifications, while status and progress are
 * read straight from the shared UploadEntity model. Exceptions raised while handling an event go
 * to Error instead of escaping to the service.
 */
namespace Braletor.Goujianwu.UI.Facades
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Media;

    using Braletor.Goujianwu.Core.Entities.Domain;
    using Braletor.Goujianwu.Core.Entities.Upload;
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.Tools.Basic;
    using Braletor.Goujianwu.Tools.Extensions;
    using Braletor.Goujianwu.Tools.OS;
    using Braletor.Goujianwu.UI.Commands;
    using Braletor.Goujianwu.UI.Entities;
    using Braletor.Goujianwu.UI.Interfaces;
    using Braletor.Goujianwu.UI.Properties;

    public class UploadEntityFacade : SelectableObject, IFacade<UploadEntity>
    {
        private long _bytesUploaded;

        private IUploadService _uploadService;

        public UploadEntityFacade(UploadEntity model)
        {
            this.Model = model;

            this.ReUploadCommand = new DelegateCommand(
                parameter =>
                {
                    // Retry is allowed only after a failure, and progress is reset to 0 before the
                    // service is told to retry this Id.
                    if (this.Status != UploadStatus.UploadFailed) return;

                    this.BytesUploaded = 0;
                    this.UploadService.Retry(this.Id);
                });

            // Unit and value are fixed at construction; for example, a 5,000,000-byte file exceeds
            // 1024^2 = 1,048,576, so it gets Megabytes and SizeValue holds the size converted into
            // that unit.
            this.SizeUnit = this.GetUnit(model.Size);
            this.SizeValue = UnitUtils.Convert(model.Size, MemoryUnit.Bytes, this.SizeUnit);

            // The single-item event can carry changes for other uploads, and ConsumeChange drops
            // those by Id.
            this.UploadService.UploadChanged += (sender, args) =>
                {
                    try
                    {
                        this.ConsumeChange(args.Argument);
                    }
                    catch (Exception exception)
                    {
                        this.Error(exception);
                    }
                };

            this.UploadService.UploadsChanged += (sender, args) =>
                {
                    try
                    {
                        // Only the first change for this Id in a batch is applied, and later
                        // entries for the same Id are ignored.
                        var change = args.Argument.FirstOrDefault(m => m.Id == this.Model.Id);
                        if (change != null)
                        {
                            this.ConsumeChange(change);
                        }
                    }
                    catch (Exception exception)
                    {
                        this.Error(exception);
                    }
                };
        }

        public long BytesUploaded
        {
            get
            {
                return this._bytesUploaded;
            }
            set
            {
                // Only the percentage properties are announced, because they are the ones computed
                // from this value.
                this._bytesUploaded = value;
                this.OnPropertyChanged("PercentageUploaded");
                this.OnPropertyChanged("PercentageUploadedString");
            }
        }

        public bool CanRetry
        {
            get
            {
                return this.Status == UploadStatus.UploadFailed;
            }
        }

        public DateTime CreateTime
        {
            get
            {
                return this.Model.CreateTime;
            }
        }

        public string DisplayCreateTime
        {
            get
            {
                var createTime = this.Model.CreateTime;
                // Uploads created before today show only their date, and those from today show
                // only the time of day.
                return createTime.ToString(DateTime.Now.Date > this.Model.CreateTime.Date ? "yyyy-MM-dd" : "HH:mm:ss");
            }
        }

        public string DisplayName
        {
            get
            {
                var name = this.Name;
                // Names longer than 16 characters are cut to their first 12 plus "....rfa",
                // whatever their real extension; for example, a 20-character name becomes 19
                // characters.
                if (name.Length - 4 > 12)
                {
                    return name.Substring(0, 12) + "....rfa";
                }
                return name;
            }
        }

        private static ImageSource FailedIcon { get; } = Resources.attention.AsImageSource(96, 96);

        private static ImageSource FileNotExistIcon { get; } = null;

        public EntityId Id
        {
            get
            {
                return this.Model.Id;
            }
        }

        /// <summary>
        /// Starts as the pic_rfa resource image at 96×96.
        /// </summary>
        public System.Windows.Media.ImageSource Thumbnail { get; set; } = Braletor.Goujianwu.Tools.Extensions.ImageExtensions.AsImageSource(Braletor.Goujianwu.UI.Properties.Resources.pic_rfa, 96, 96);

        public bool IsAnalyzing
        {
            get
            {
                // True while the model's process status is Downloaded or Initialized.
                return this.ProcessStatus == ProcessStatus.Downloaded || this.ProcessStatus == ProcessStatus.Initialized;
            }
        }

        public bool IsUploading
        {
            get
            {
                return this.Status == UploadStatus.Uploading;
            }
        }

        public UploadEntity Model { get; }

        public string Name
        {
            get
            {
                return Path.GetFileName(this.Model.SourceFilePath);
            }
        }

        private static ImageSource PendingIcon { get; } = Resources.wait_16_999999.AsImageSource(96, 96);

        public double PercentageUploaded
        {
            get
            {
                // Fraction of the file sent, counting up from 0; a missing local file reports 0
                // whatever bytes are recorded.
                return this.Status == UploadStatus.FileNotExist ? 0 : this.BytesUploaded * 1.0 / this.Model.Size;
            }
        }

        public string PercentageUploadedString
        {
            get
            {
                // Rounded to two decimals and capped at 100; for example, 0.123456 gives "12.35%"
                // and 1.02 gives "100%".
                var percentage = Math.Round(this.PercentageUploaded * 100, 2);
                return $"{(percentage < 100 ? percentage : 100)}%";
            }
        }

        public ProcessStatus ProcessStatus { get
        {
            return this.Model.ProcessStatus;
        }
            set
            {
                this.Model.ProcessStatus = value;
                this.OnPropertyChanged("ProcessStatus");
            }
        }

        public ICommand ReUploadCommand { get; }

        public string Size
        {
            get
            {
                // Rounded to three decimals, with the unit's label appended.
                return $"{Math.Round(this.SizeValue, 3)} {this.SizeUnit.GetLabel()}";
            }
        }

        public MemoryUnit SizeUnit { get; }

        public double SizeValue { get; }

        public long? SourceFileId
        {
            get
            {
                return this.Model.ContentId;
            }
            set
            {
                this.Model.ContentId = value;
            }
        }

        private static ImageSource UploadedIcon { get; } = Braletor.Goujianwu.Tools.Extensions.ImageExtensions.AsImageSource(Braletor.Goujianwu.UI.Properties.Resources.done, 96, 96);

        private static ImageSource UploadingIcon { get; } = null;

        public UploadStatus Status
        {
            get
            {
                return this.Model.Status;
            }
        }

        public ImageSource StatusIcon
        {
            get
            {
                // Uploading and FileNotExist map to null icons, and so do statuses not listed
                // here.
                switch (this.Status)
                {
                    case UploadStatus.Pending:
                        return PendingIcon;
                    case UploadStatus.Uploaded:
                        return UploadedIcon;
                    case UploadStatus.UploadFailed:
                        return FailedIcon;
                    case UploadStatus.Uploading:
                        return UploadingIcon;
                    case UploadStatus.FileNotExist:
                        return FileNotExistIcon;
                    default:
                        return null;
                }
            }
        }

        public string StatusString
        {
            get
            {
                switch (this.Status)
                {
                    case UploadStatus.Pending:
                        return "等待上传...";
                    case UploadStatus.Uploaded:
                        return "上传完成";
                    case UploadStatus.UploadFailed:
                        return "上传失败";
                    case UploadStatus.Uploading:
                        return "正在上传";
                    case UploadStatus.FileNotExist:
                        return "本地文件不存在";
                    default:
                        return "";
                }
            }
        }

        private IUploadService UploadService
        {
            get
            {
                // Resolved from the container on first use and kept; the constructor's event
                // subscriptions trigger this, so the service must be resolvable when the facade is
                // created.
                return this._uploadService ?? (this._uploadService = this.Container.GetService<IUploadService>());
            }
        }

        private void ConsumeChange(Braletor.Goujianwu.Core.Events.ChangeItem item)
        {
            // Both service events can deliver changes for other uploads, so anything not for this
            // Id is ignored.
            if (item.Id != this.Id)
            {
                return;
            }
            item.Changes.ToList().ForEach(
                change =>
                    {
                        switch (change.PropertyName)
                        {
                            case "Progress":
                                // Copies the model's byte count into BytesUploaded, which raises
                                // the percentage notifications.
                                this.BytesUploaded = this.Model.Progress;
                                break;
                            case "Status":
                                // A status change affects every status-derived property, so each
                                // one is announced.
                                this.OnPropertyChanged("Status");
                                this.OnPropertyChanged("StatusString");
                                this.OnPropertyChanged("IsUploading");
                                this.OnPropertyChanged("StatusIcon");
                                this.OnPropertyChanged("CanRetry");
                                break;
                        }
                    });
        }

        private MemoryUnit GetUnit(long length)
        {
            // Thresholds are strict: exactly 1024 bytes stays in Bytes, 1025 becomes Kilobytes,
            // and anything above 1024^4 is Terabytes.
            if (length > Math.Pow(1024, 4))
            {
                return MemoryUnit.Terabytes;
            }
            if (length > Math.Pow(1024, 3))
            {
                return MemoryUnit.Gigabytes;
            }
            if (length > Math.Pow(1024, 2))
            {
                return MemoryUnit.Megabytes;
            }
            if (length > Math.Pow(1024, 1))
            {
                return MemoryUnit.Kilobytes;
            }
            return MemoryUnit.Bytes;
        }
    }
}
