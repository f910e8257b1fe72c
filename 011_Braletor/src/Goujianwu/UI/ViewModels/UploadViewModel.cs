using System;
using System.Collections.ObjectModel;
using System.Linq;
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Events;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Views;

namespace Braletor.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// The upload list: the upload service's uploads, kept in step with its events while the view is
    /// loaded. ItemUploadedCallback runs when an upload finishes, AllUploadedCallback when none is left
    /// analyzing, uploading or pending.
    /// </summary>
    [TargetView(typeof(UploadView))]
    public class UploadViewModel : BaseViewModel
    {
        public UploadViewModel()
        {
        }

        /// <summary>
        /// For an upload view of a space: the view it serves and the space uploads go to.
        /// </summary>
        public UploadViewModel(IView view, EntityId spaceId)
        {
            View = view;
            SpaceId = spaceId;
        }

        public Action AllUploadedCallback { get; set; }

        public Action ItemUploadedCallback { get; set; }

        public override string Name { get; } = "Upload";

        /// <summary>
        /// Whether the upload panel is shown; the upload views read and write it through dynamic.
        /// </summary>
        public bool Show { get; set; }

        public EntityId SpaceId { get; }

        public ObservableCollection<UploadEntityFacade> Uploads { get; } = new ObservableCollection<UploadEntityFacade>();

        /// <summary>
        /// The upload service of the view's space (UploadServiceManager's), else the container's one.
        /// </summary>
        private IUploadService UploadService => SpaceId == null
            ? Container.GetService<IUploadService>()
            : Container.GetService<IUploadServiceManager>().GetUploadService(SpaceId);

        public override void OnLoaded()
        {
            UploadService.ItemsSourceChanged += UploadService_ItemsSourceChanged;
            UploadService.UploadChanged += UploadService_UploadChanged;
            ReloadUploads();
        }

        public override void OnUnloaded()
        {
            UploadService.ItemsSourceChanged -= UploadService_ItemsSourceChanged;
            UploadService.UploadChanged -= UploadService_UploadChanged;
        }

        private async void ReloadUploads()
        {
            try
            {
                var uploads = await UploadService.GetUploads();
                TryInvoke(() =>
                {
                    Uploads.Clear();
                    foreach (var upload in uploads.OrderByDescending(upload => upload.CreateTime))
                    {
                        Uploads.Add(new UploadEntityFacade(upload));
                    }
                });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        private void UploadService_ItemsSourceChanged(object sender, EventArgs e)
        {
            ReloadUploads();
        }

        private async void UploadService_UploadChanged(object sender, GeneralEventArgs<ChangeItem> e)
        {
            try
            {
                var upload = await UploadService.GetUpload(e.Argument.Id);
                if (upload?.Status != UploadStatus.Uploaded)
                {
                    return;
                }

                // The change may come on another thread: the callback (a page's reload) runs on the view's.
                TryInvoke(() => ItemUploadedCallback?.Invoke());

                var unfinished = (await UploadService.GetUploads()).Any(item =>
                    item.Status == UploadStatus.Analyzing || item.Status == UploadStatus.Uploading || item.Status == UploadStatus.Pending);
                if (!unfinished)
                {
                    AllUploadedCallback?.Invoke();
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }
    }
}
