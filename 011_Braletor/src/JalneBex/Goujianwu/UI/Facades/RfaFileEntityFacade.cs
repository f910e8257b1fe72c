/*
 * Wraps an RfaFileEntity for binding: an abstract base holds the shared members and Create picks
 * the private or public subclass. The base builds two place commands over one shared
 * RfaPlaceCommand and loads a thumbnail from a remote image through a local cache. The private
 * variant adds delete, move and rename commands that report through MessageManager and refresh the
 * view model found under "Private", plus a detail command that requires login. The public variant
 * adds favouriting and a detail command without a login check. Service results arrive in task
 * continuations, so the CanExecute refresh goes through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Common;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.Core.Folders;
using Braletor.JalneBex.Goujianwu.Services;
using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Services.Entities.Response;
using Braletor.JalneBex.Goujianwu.Services.Exceptions;
using Braletor.JalneBex.Goujianwu.Services.User;
using Braletor.JalneBex.Goujianwu.Tools.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Commands;
using Braletor.JalneBex.Goujianwu.UI.Entities;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.Managers;
using Braletor.JalneBex.Goujianwu.UI.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Properties;

namespace Braletor.JalneBex.Goujianwu.UI.Facades
{
    public abstract class RfaFileEntityFacade : SelectableObject, IFacade<RfaFileEntity>
    {
        private string ThumbnailName { get; } = "256_0";

        internal RfaFileEntityFacade(RfaFileEntity rfaFile)
        {
            Model = rfaFile;
            // One command instance backs both entry points; the two wrappers differ only in the
            // Trigger they pass.
            RfaPlaceCommand rfaPlaceCommand = new RfaPlaceCommand();
            ContextMenuPlaceCommand = new MultiTriggerWrapperCommand<RfaPlaceCommand>(rfaPlaceCommand, Trigger.ContextMenu);
            MainPlaceCommand = new MultiTriggerWrapperCommand<RfaPlaceCommand>(rfaPlaceCommand, Trigger.Main);
        }

        public int? CategoryId
        {
            get
            {
                return this.Model.CategoryId;
            }
        }

        public long? Id
        {
            get
            {
                return this.Model.Id;
            }
        }

        public bool IsParametric
        {
            get
            {
                int? parametricSize = this.Model.ParametricSize;
                int num = 0;
                // A null ParametricSize counts as not parametric; only sizes above 0 count as
                // parametric.
                return parametricSize.GetValueOrDefault() > num & parametricSize.HasValue;
            }
        }

        public bool IsUploaded
        {
            get
            {
                return this.Model.Source == RfaSource.Upload;
            }
        }

        public string Name
        {
            get
            {
                return this.Model.Name;
            }
            set
            {
                this.Model.Name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public ICommand MainPlaceCommand { get; protected set; }

        public ICommand ContextMenuPlaceCommand { get; protected set; }

        public RfaFileEntity Model { get; }

        public long? RfaId
        {
            get
            {
                return this.Model.RfaId;
            }
        }

        public int? RootCategoryId
        {
            get
            {
                int? categoryId = this.CategoryId;
                if (!categoryId.HasValue)
                {
                    categoryId = new int?();
                    return categoryId;
                }
                categoryId = this.CategoryId;
                // Takes the first two decimal digits of the id, so the id needs at least two
                // digits: 1203 gives 12.
                return new int?(Convert.ToInt32(categoryId.Value.ToString().Substring(0, 2)));
            }
        }

        public bool Show { get; set; }

        public ImageSource Thumbnail
        {
            get
            {
                try
                {
                    // Hidden items return no image, so no download or cache lookup happens until
                    // Show is true.
                    if (!this.Show)
                        return (ImageSource)null;
                    long? rfaId = this.RfaId;
                    if (!rfaId.HasValue)
                        return RfaFileEntityFacade.NoThumbnail;
                    Uri thumbnailUri = new Uri(this.ThumbnailUri);
                    rfaId = this.RfaId;
                    string thumbnailName = this.ThumbnailName;
                    // The resolver gets the remote URI and a cache path built from RfaId and
                    // ThumbnailName. A null result, or any exception (logged through Error), falls
                    // back to the shared placeholder.
                    return thumbnailUri.ResolveAsCachedImageSource(ContentFolder.Default.BuildThumbnailFilePath(rfaId.Value, thumbnailName), new System.Drawing.Size(), false) ?? RfaFileEntityFacade.NoThumbnail;
                }
                catch (Exception ex)
                {
                    this.Error((object)ex);
                    return RfaFileEntityFacade.NoThumbnail;
                }
            }
        }

        private string ThumbnailUri
        {
            get
            {
                // ThumbnailName is used here and in the cache path, so the remote file and the
                // cached file share one name.
                return string.Format("http://static.parts-library.example/metadata/{0}/thumbnails/{1}.png", (object)this.RfaId, (object)this.ThumbnailName);
            }
        }

        public ICommand ViewDetailCommand { get; protected set; }

        /// <summary>
        /// The private subclass casts the entity to RfaFilePrivateEntity, so isPrivate true
        /// requires that type.
        /// </summary>
        public static RfaFileEntityFacade Create(RfaFileEntity rfaFile, bool isPrivate)
        {
            if (isPrivate)
                return (RfaFileEntityFacade)new RfaFileEntityPrivateFacade(rfaFile);
            return (RfaFileEntityFacade)new RfaFileEntityPublicFacade(rfaFile);
        }

        private static ImageSource NoThumbnail { get; } = Resources.no_thumbnail.AsImageSource(96, 96);
    }

    public class RfaFileEntityPrivateFacade : RfaFileEntityFacade
    {
        internal RfaFileEntityPrivateFacade(RfaFileEntity model)
            : base(model)
        {
            // This Model hides the base one with the private entity type. The cast throws
            // InvalidCastException unless model is an RfaFilePrivateEntity.
            this.Model = (RfaFilePrivateEntity)model;
            this.DeleteCommand = new RfaDeleteCommand(new Action<bool?>((Action<bool?>)(result =>
         {
             // Only an explicit true counts as success; false or null shows the failure message.
             // On success the "Private" view model is refreshed so its list shows the change. Move
             // and rename below follow the same pattern.
             if (result.HasValue && result.Value)
             {
                 MessageManager.Manager.AddInfo("删除成功");
                 ViewModelManager.Manager.FindViewModel("Private").Refresh();
             }
             else
                 MessageManager.Manager.AddError("删除失败");
         }))) { Trigger = new Trigger?(Trigger.ContextMenu) };
            // Move also passes a CanExecute that always returns true.
            this.MoveCommand = new RfaMoveCommand(new Action<bool?>((Action<bool?>)(result =>
         {
             if (result.HasValue && result.Value)
             {
                 MessageManager.Manager.AddInfo("移动分类成功");
                 ViewModelManager.Manager.FindViewModel("Private").Refresh();
             }
             else
                 MessageManager.Manager.AddError("移动分类失败");
         })), (Func<object, bool>)(parameter => true)) { Trigger = new Trigger?(Trigger.ContextMenu) };
            this.RenameCommand = new RfaRenameCommand(new Action<bool?>((Action<bool?>)(result =>
         {
             if (result.HasValue && result.Value)
             {
                 MessageManager.Manager.AddInfo("重命名成功");
                 ViewModelManager.Manager.FindViewModel("Private").Refresh();
             }
             else
                 MessageManager.Manager.AddError("重命名失败");
         }))) { Trigger = new Trigger?(Trigger.ContextMenu) };
            // Login is ensured before the parameter is used. A null or non-numeric parameter then
            // does nothing; otherwise the private detail is fetched and shown unless it comes back
            // null. The command is disabled while IsJobProcessing is true.
            this.ViewDetailCommand = new DelegateCommand(new Action<object>((object parameter) => UserManager.Manager.EnsureLoggedIn(new Action((Action)(() =>
         {
             if (parameter == null)
                 return;
             long result;
             if (!long.TryParse(parameter.ToString(), out result))
                 return;
             GoujianwuServices.Services.GetPrivateRfaDetail(new long?(result), new Trigger?(Trigger.ContextMenu)).ContinueWith((Action<Task<RfaDetail>>)(task =>
             {
                 if (task.Result == null)
                     return;
                 GoujianwuViewManager.Manager.ShowDetail(task.Result);
             }));
         })))), (Func<object, bool>)(parameter => !this.IsJobProcessing));
        }

        public ICommand DeleteCommand { get; }

        public ICommand MoveCommand { get; }

        public ICommand RenameCommand { get; }

        internal RfaFilePrivateEntity Model { get; }

        /// <summary>
        /// A one-element sequence holding this facade.
        /// </summary>
        public IEnumerable<RfaFileEntityPrivateFacade> AsList
        {
            get
            {
                return (IEnumerable<RfaFileEntityPrivateFacade>)new RfaFileEntityPrivateFacade[1]
        {
          this
        };
            }
        }

        public bool IsJobProcessing
        {
            get
            {
                // No status gives false, None and Progressing both give true, and any other status
                // gives false.
                RfaJobStatus? jobStatus = this.Model.JobStatus;
                if (jobStatus.HasValue)
                {
                    jobStatus = this.Model.JobStatus;
                    RfaJobStatus rfaJobStatus = RfaJobStatus.None;
                    if (!(jobStatus.GetValueOrDefault() == rfaJobStatus & jobStatus.HasValue))
                    {
                        jobStatus = this.Model.JobStatus;
                        rfaJobStatus = RfaJobStatus.Progressing;
                        return jobStatus.GetValueOrDefault() == rfaJobStatus & jobStatus.HasValue;
                    }
                    return true;
                }
                else
                    return false;
            }
        }
    }

    public class RfaFileEntityPublicFacade : RfaFileEntityFacade
    {
        public RfaFileEntityPublicFacade(RfaFileEntity model)
            : base(model)
        {
            // Does nothing once Favourites is true; CanExecute is false then as well.
            this.FavouriteCommand = new DelegateCommand(new Action<object>((object parameter) =>
            {
                if (this.Favourites)
                    return;
                bool favourited = false;
                UserManager.Manager.EnsureLoggedIn(new Action(() =>
                {
                    // An RfaAlreadyExistsException passed to the error callback marks the item as
                    // favourited. Other errors leave the outcome to the task result.
                    GoujianwuServices.Services.FavouriteRfa(this.Model.Id, (Action<Exception>)(exception =>
                    {
                        if (!(exception is RfaAlreadyExistsException))
                            return;
                        favourited = true;
                    })).ContinueWith(new Action<Task<bool?>>((Action<Task<bool?>>)(task =>
                    {
                        // A null task result counts as failure, and the message shown follows the
                        // final Favourites value.
                        if (favourited)
                            this.Favourites = favourited;
                        else
                            this.Favourites = task.Result.HasValue && task.Result.Value;
                        this.OnPropertyChanged("Favourites");
                        if (this.Favourites)
                            MessageManager.Manager.AddInfo("已保存到我的构件");
                        else
                            MessageManager.Manager.AddError("保存到我的构件失败");
                    })));
                }));
            }), (Func<object, bool>)(parameter => !this.Favourites));
            // Unlike the private variant, no login is required and no CanExecute predicate is
            // passed. A null or non-numeric parameter does nothing.
            this.ViewDetailCommand = new DelegateCommand(new Action<object>((object parameter) =>
            {
                if (parameter == null)
                    return;
                long result;
                if (!long.TryParse(parameter.ToString(), out result))
                    return;
                GoujianwuServices.Services.GetPublicRfaDetail(new long?(result), new Trigger?(Trigger.ContextMenu)).ContinueWith((Action<Task<RfaDetail>>)(task =>
             {
                 if (task.Result == null)
                     return;
                 GoujianwuViewManager.Manager.ShowDetail(task.Result);
             }));
            }));
        }

        public ICommand FavouriteCommand { get; }

        public bool Favourites
        {
            get
            {
                return this.Model.Favourites;
            }
            set
            {
                this.Model.Favourites = value;
                this.OnPropertyChanged("Favourites");
                // This setter is reached from a task continuation, so the CanExecute refresh is
                // posted to the UI dispatcher.
                this.RaiseCanExecuteChanged();
            }
        }

        private void RaiseCanExecuteChanged()
        {
            GoujianwuViewManager.Manager.DispatcherInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                // Only a command implementing IRaiseCanExecuteChanged can be refreshed; any other
                // is skipped.
                IRaiseCanExecuteChanged executeChanged = this.FavouriteCommand as IRaiseCanExecuteChanged;
                if (executeChanged == null)
                    return;
                executeChanged.RaiseCanExecuteChanged();
            }));
        }
    }
}
