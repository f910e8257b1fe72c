/*
 * Backs the upload view by mirroring the upload manager's records as UploadItemFacade wrappers in
 * an observable list, with computed flags and counts for bindings. On load, the list is rebuilt on
 * a worker task, then all uploads start and the analysis state is queried. Manager events drive
 * later updates: new uploads are inserted at the top on the UI thread, data changes trigger a full
 * rebuild, and status changes update the UploadsMap buckets and move rows toward their status
 * group. UploadsMap is built by RefreshUploadsAsync and must exist before any status change
 * arrives, since CalculateStartIndex and MoveItem index into it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.Services.Constant;
using Braletor.JalneBex.Goujianwu.Services.GoujianwuServices;
using Braletor.JalneBex.Goujianwu.Services.User;
using Braletor.JalneBex.Goujianwu.Tools.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Attributes;
using Braletor.JalneBex.Goujianwu.UI.Commands;
using Braletor.JalneBex.Goujianwu.UI.Events;
using Braletor.JalneBex.Goujianwu.UI.Facades;
using Braletor.JalneBex.Goujianwu.UI.Managers;
using Braletor.JalneBex.Goujianwu.UI.Models;
using Braletor.JalneBex.Goujianwu.UI.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Properties;
using Braletor.JalneBex.Goujianwu.UI.UIServices;
using Braletor.JalneBex.Goujianwu.UI.Views;

namespace Braletor.JalneBex.Goujianwu.UI.ViewModels
{
    [TargetView(typeof(UploadView))]
    public class UploadViewModel : BaseViewModel
    {
        public override string Name { get; } = "Upload";
        public ICommand ClearUploadsCommand { get; private set; }
        public ICommand UploadCommand { get; private set; }
        private bool _show;
        private ObservableCollection<UploadItemFacade> _uploads = new ObservableCollection<UploadItemFacade>();
        /// <summary>
        /// Created with infinite due time, so it fires only once each time AfterExecute arms it.
        /// </summary>
        private Timer IgnoreMouseTimer { get; set; }

        public bool HasUploads => Uploads.Any();

        /// <summary>
        /// Reports false while anything is uploading, so the view never shows uploading and
        /// analyzing at the same time.
        /// </summary>
        public bool IsAnalyzing => IsUploading==false && Uploads.Count!=0 && Uploads.Any(u => u.IsAnalyzing);

        public bool IsUploading =>Uploads !=null && Uploads.Count!=0 &&Uploads.Any(u => u.IsUploading);
        /// <summary>
        /// Each access copies Uploads into a new list, so worker-thread queries enumerate a
        /// snapshot rather than the live collection.
        /// </summary>
        private List<UploadItemFacade> SourceUploads => Uploads.ToList();
        /// <summary>
        /// Holds one list per UploadStatus value; the list sizes give the position where each
        /// status group begins.
        /// </summary>
        private ConcurrentDictionary<UploadStatus, List<UploadItemFacade>> UploadsMap { get; set; }

        public bool Show
        {
            get => _show;
            set
            {
                _show = value;
                // Only showing the view refreshes the analysis state; hiding just stores the flag.
                if (value == true)
                {
                    RefreshAnalyzeStatus();
                }
            }
        }

        /// <summary>
        /// For example, 3 uploaded and 1 failed gives "3个上传完成，1个上传失败".
        /// </summary>
        public string StatusString => new StringBuilder().Append(Uploads.Count(u => u.Status == UploadStatus.Uploaded)).Append("个上传完成").Append("，").Append(Uploads.Count(u => u.Status == UploadStatus.Failed)).Append("个上传失败").ToString();

        public ObservableCollection<UploadItemFacade> Uploads
        {
            get => _uploads;
            set
            {
                _uploads = value;
                // RefreshUploadsAsync replaces the whole collection, so this notification is what
                // makes bindings switch to the new instance.
                OnPropertyChanged(nameof(Uploads));
            }
        }

        public override void OnInitialized()
        {
            ClearUploadsCommand = new DelegateCommand(parameter =>
            {
                new SimpleMessageDialog("确认清空上传列表的所有记录吗?", "清空上传列表")
                {
                    Icon = Resources.delete_16_cccccc.AsImageSource(96, 96)
                }.ShowDialog(View as DependencyObject, () =>
                {
                    // Clears both the local list and the manager's records, then re-raises the
                    // computed properties so counts and HasUploads update.
                    Uploads.Clear();
                    UploadManager.Manager.DeleteUploads();
                    RefreshStatus();
                });
            });

            var uploadCommand = new UploadCommand((fileNames) =>
            {
                // StartAll is marshalled through TryInvoke after the add task ends, whether or not
                // that task completed successfully.
                UploadManager.Manager.AddNewUploadsAsync(fileNames).ContinueWith(task =>
                {
                    TryInvoke(() =>
                    {
                        UploadManager.Manager.StartAll();
                    });
                });
            });

            uploadCommand.BeforeExecute += (o, e) =>
            {
                // Mouse clicks on the owning window are ignored while the command's modal window
                // is open.
                MouseService.SetIgnoreMouseClickWhenModalWindowPopup(Window.GetWindow((DependencyObject)View), true);
            };
            uploadCommand.AfterExecute += (o, e) =>
            {
                // Re-enabling clicks waits 1000 ms after the command finishes, through the
                // one-shot timer.
                IgnoreMouseTimer.Change(1000, Timeout.Infinite);
            };
            UploadCommand = uploadCommand;

            // The returned task is not awaited; the rebuild runs in the background.
            UploadManager.Manager.DataChanged += (o, e) => { RefreshUploadsAsync(); };
            UploadManager.Manager.NewUploads += (o, e) =>
            {
                TryInvoke(() =>
                {
                    e.Uploads.ToList().ForEach(u =>
                    {
                        var uploadItem = new UploadItemFacade(u);
                        // Each item goes to index 0, so a batch a, b, c ends up at the top as c,
                        // b, a.
                        Uploads.Insert(0, uploadItem);
                    });

                    RefreshStatus();
                });
            };
            UploadManager.Manager.UploadsStatusChanged += (o, e) =>
            {
                // The bucket bookkeeping runs on a pool thread; changes to the bound collection go
                // through TryInvodeAsync.
                Task.Factory.StartNew(() =>
                {
                    e.ChangeList.ToList().ForEach(change =>
                    {
                        try
                        {
                            // A missing id gives FirstOrDefault null, and IndexOf then returns -1.
                            var oldIndex = SourceUploads.IndexOf(SourceUploads.FirstOrDefault(f => f.Id == change.Id));
                            // Computed before MoveItem, so the counts do not yet include the
                            // item's move. For example, with 2 uploading and 3 pending, a Pending
                            // to Failed change gives 5.
                            var newIndex = CalculateStartIndex(change.NewStatus);

                            MoveItem(change.Id, change.OldStatus, change.NewStatus);

                            // A row that is missing (-1) or already at the top is not moved.
                            if (oldIndex > 0)
                            {
                                TryInvodeAsync(() =>
                                {
                                    try
                                    {
                                        // Exceptions from the move, such as an index that no
                                        // longer fits the list, go to Error instead of leaving the
                                        // dispatcher callback.
                                        Uploads.Move(oldIndex, newIndex);
                                    }
                                    catch (Exception exc)
                                    {
                                        Error(exc);
                                    }
                                });
                            }
                        }
                        catch (Exception exception)
                        {
                            Error(exception);
                        }
                    });
                })
                .ContinueWith(task =>
                {
                    // All returns true on an empty list, so with no uploads the analysis state is
                    // also refreshed.
                    if (SourceUploads?.All(u => u.Status != UploadStatus.Pending && u.Status != UploadStatus.Uploading) == true)
                    {
                        RefreshAnalyzeStatus();
                    }

                    RefreshStatus();
                });
            };
            // The timer callback runs on a pool thread, so window access is dispatched to the UI
            // thread at idle priority.
            IgnoreMouseTimer = new Timer(state =>
            { 
                Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() => 
                { 
                    MouseService.SetIgnoreMouseClickWhenModalWindowPopup(Window.GetWindow((DependencyObject)View), false);
                }));
            }, null, Timeout.Infinite, Timeout.Infinite);

            UserManager.Manager.UserLoggedOut += (o, e) => 
            {
                // On logout the manager's records are deleted before reloading; on login they are
                // only reloaded.
                UploadManager.Manager.DeleteUploads();
                UploadManager.Manager.LoadData();
            };

            UserManager.Manager.UserLoggedIn += (o, e) => {
                UploadManager.Manager.LoadData();
            };
        }

        public override void OnLoaded()
        {
            // The rebuild comes first, so StartAll and the analysis query see the populated
            // Uploads and UploadsMap.
            RefreshUploadsAsync().ContinueWith(task =>
            {
                UploadManager.Manager.StartAll();
                RefreshAnalyzeStatus();
            });
        }

        /// <summary>
        /// Returns where a status group starts, assuming the order Uploading, Pending, Failed,
        /// Uploaded, FileNotExist. For example, with counts 1, 2, 0, 4, Uploaded starts at 3. An
        /// unknown status throws, and the caller's catch reports it.
        /// </summary>
        private int CalculateStartIndex(UploadStatus status)
        {
            switch (status)
            {
                case UploadStatus.Uploading:
                    return 0;
                case UploadStatus.Pending:
                    return UploadsMap[UploadStatus.Uploading].Count;
                case UploadStatus.Failed:
                    return UploadsMap[UploadStatus.Uploading].Count + UploadsMap[UploadStatus.Pending].Count;
                case UploadStatus.Uploaded:
                    return UploadsMap[UploadStatus.Uploading].Count + UploadsMap[UploadStatus.Pending].Count + UploadsMap[UploadStatus.Failed].Count;
                case UploadStatus.FileNotExist:
                    return UploadsMap[UploadStatus.Uploading].Count + UploadsMap[UploadStatus.Pending].Count + UploadsMap[UploadStatus.Failed].Count + UploadsMap[UploadStatus.Uploaded].Count;
                default:
                    throw new ArgumentException($"No upload status defined like {status}", nameof(status));
            }
        }

        private void MoveItem(string id, UploadStatus origin, UploadStatus target)
        {
            // When the item is not in the origin bucket, nothing moves and the bucket counts stay
            // as they are.
            var uploadItem = UploadsMap[origin].Find(u => u?.Id == id);
            if (uploadItem == null)
            {
                return;
            }

            UploadsMap[origin].Remove(uploadItem);
            UploadsMap[target].Add(uploadItem);
        }

        private void RefreshAnalyzeStatus()
        {
            if (SourceUploads.Any(u => u.Status == UploadStatus.Uploaded))
            {
                // Only runs when something has uploaded, and sends the source file ids of items
                // whose ProcessStatus is not 分析.
                Services.GoujianwuServices.Services.CheckSourceFileStatus(SourceUploads.Where(u => u.ProcessStatus != ProcessStatus.分析).Select(u => u.SourceFileId).ToArray())
                   .ContinueWith(task =>
                   {
                       // A null result updates nothing; results whose SourceFileId matches no item
                       // are skipped.
                       task.Result?.ForEach(processStatus =>
                       {
                           var uploadItem = SourceUploads.FirstOrDefault(u => u.SourceFileId == processStatus.SourceFileId);
                           if (uploadItem == null)
                           {
                               return;
                           }

                           uploadItem.ProcessStatus = processStatus.Status;
                       });

                       // The combined flag is pushed to the manager before the view is notified.
                       UploadManager.Manager.IsAnalyzing = IsUploading == false && SourceUploads.Any(u => u.IsAnalyzing);
                       OnPropertyChanged(nameof(IsAnalyzing));
                   });
            }
        }

        private void RefreshStatus()
        {
            // These four properties are computed on each read, so raising change notifications is
            // the only way bindings re-evaluate them.
            OnPropertyChanged(nameof(IsUploading));
            OnPropertyChanged(nameof(IsAnalyzing));
            OnPropertyChanged(nameof(HasUploads));
            OnPropertyChanged(nameof(StatusString));
        }

        private Task RefreshUploadsAsync()
        {
			return Task.Factory.StartNew(() =>
            {
                // Sorted by status, then newest first within each status.
                Uploads = new ObservableCollection<UploadItemFacade>(UploadManager.Manager.Uploads.Select(u => new UploadItemFacade(u)).OrderBy(f => f.Status).ThenByDescending(f => f.CreateTime).ToList());
                // Every enum value gets a list, even when empty, so lookups by status find a key.
                // The lists hold the same facade instances as Uploads.
                UploadsMap = new ConcurrentDictionary<UploadStatus, List<UploadItemFacade>>(Enum.GetValues(typeof(UploadStatus)).OfType<UploadStatus>().ToDictionary(status => status, status => Uploads.Where(u => u.Status == status).ToList()));

                RefreshStatus();
            });
        }
    }
}
