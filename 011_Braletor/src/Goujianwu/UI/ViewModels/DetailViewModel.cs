/*
 * A view model that shows one piece of detailed content to its view: the selected family type,
 * flags for author, family types and thumbnails, and thumbnails at four angles. Setting Detail
 * resets the selected index, then, if the content has family types, starts a background probe of
 * the angle-0 thumbnail and raises notifications for the properties that depend on Detail. The
 * probe stores its outcome in _hasImage, which HasNoThumbnail reads together with whether the
 * source id is valid.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Linq;
using System.IO;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Views;

namespace Braletor.Goujianwu.UI.ViewModels
{
    [TargetView(typeof (DetailView))]
    internal class DetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for Detail; null until a detail is set.
        /// </summary>
        private IDetailedContent _detail;

        /// <summary>
        /// Position in Detail.FamilyTypes; the CurrentFamilyTypeIndex setter clamps it into range.
        /// </summary>
        private int _familyTypeIndex;

        public DetailViewModel() {}

        public override string Name { get; } = "Detail";

        public string CurrentFamilyType
        {
            get
            {
                // Yields null when Detail or its FamilyTypes is null.
                return Detail?.FamilyTypes?[CurrentFamilyTypeIndex];
            }
        }

        public int CurrentFamilyTypeIndex
        {
            get
            {
                return _familyTypeIndex;
            }
            set
            {
                // With no detail the index is forced to 0 without any notification.
                if (Detail == null)
                {
                    _familyTypeIndex = 0;
                    return;
                }
                if (_familyTypeIndex == value) return;
                // Clamps into the array, e.g. with 3 types a value of 5 becomes 2, and with an
                // empty array it becomes Max(-1, 0) = 0.
                if (value < 0) value = 0;
                else if (Detail.FamilyTypes != null && value >= Detail.FamilyTypes.Length) value = Math.Max(Detail.FamilyTypes.Length - 1, 0);
                _familyTypeIndex = value;
                OnPropertyChanged("CurrentFamilyTypeIndex");
                // CurrentFamilyType is derived from the index, so it is notified too.
                OnPropertyChanged("CurrentFamilyType");
            }
        }

        public IDetailedContent Detail
        {
            get
            {
                // Null until a detail is set: no class of the main version gives an empty
                // IDetailedContent, so the members below read it null-safely.
                return _detail;
            }
            set
            {
                _detail = value;
                // Resets the selection for the new content; this raises notifications only if the
                // old index was not already 0.
                CurrentFamilyTypeIndex = 0;
                // The main detail's family types are names without parameter groups, so no
                // parameter is marked parametric here (the view reads ParametricParameters).
                var types = Detail?.FamilyTypes;
                // Content without family types returns here, so no probe runs and none of the
                // notifications below is raised, Detail included.
                if (types == null) return;

                TestImage();
                OnPropertyChanged("Detail");
                OnPropertyChanged("CurrentFamilyType");
                OnPropertyChanged("HasOwner");
                OnPropertyChanged("Thumbnails");
                OnPropertyChanged("HasNoFamilyType");
                OnPropertyChanged("HasNoThumbnail");
            }
        }

        public bool HasOwner => Detail != null && !string.IsNullOrWhiteSpace(Detail.Author);

        public bool HasNoFamilyType => Detail?.FamilyTypes == null || Detail.FamilyTypes.Length == 0;

        /// <summary>
        /// _hasImage starts true, so until a probe reports failure this depends only on whether the
        /// source id is valid.
        /// </summary>
        public bool HasNoThumbnail => !(Detail?.ContentSourceId?.IsValid ?? false) || !_hasImage;

        /// <summary>
        /// The thumbnails' host: GOUJIANWU_SERVER when set (as for the hosts of Services' Constants), else the one
        /// written here.
        /// </summary>
        private static string ThumbnailHost { get; } =
            Environment.GetEnvironmentVariable("GOUJIANWU_SERVER")?.Trim().TrimEnd('/') is string s && s.Length > 0 ? s : "http://static.models.example";

        /// <summary>
        /// One thumbnail per rotation; each angle is part of the image name.
        /// </summary>
        private readonly int[] _angles = {0, 90, 180, 270};
        private readonly int _imageSize = 256;
        private bool _hasImage = true;

        /// <summary>
        /// Built anew on each read, and null unless the source id is valid. For angle 90 the name
        /// is "256_90", the URL is {ThumbnailHost}/metadata/{id}/thumbnails/256_90.png, and
        /// ContentFolder.Default gives the local cache path for the same id and name.
        /// </summary>
        public Lazy<ImageSource>[] Thumbnails => Detail?.ContentSourceId?.IsValid ?? false ? _angles
            .Select(angle =>
            {
                var imageName = $"{_imageSize}_{angle}";
                var path = $"{ThumbnailHost}/metadata/{Detail.ContentSourceId}/thumbnails/{imageName}.png";
                // Lazy defers resolving each image until the view first reads its Value.
                return new Lazy<ImageSource>(() =>
                    new Uri(path).ResolveAsCachedImageSource(ContentFolder.Default.BuildThumbnailFilePath(Detail.ContentSourceId.AsString(), imageName)));
            }).ToArray() : null;

        private void TestImage()
        {
            if (!(Detail.ContentSourceId?.IsValid ?? false))
            {
                _hasImage = false;
                OnPropertyChanged("HasNoThumbnail");
            }
            // Probes only the angle-0 image at the same size the thumbnails use.
            var imageName = $"{_imageSize}_0";
            var path = $"{ThumbnailHost}/metadata/{Detail.ContentSourceId}/thumbnails/{imageName}.png";
            // The download runs on a worker task, so the setter returns before the result is
            // known.
            Task.Factory.StartNew(() =>
            {
                using (var webClient = new WebClient())
                {
                    try
                    {
                        var result = webClient.DownloadData(new Uri(path)).AsImageSource();
                        // Success means the bytes converted to a non-null image source.
                        _hasImage = result != null;
                    }
                    catch (Exception)
                    {
                        _hasImage = false;
                    }
                    finally
                    {
                        // Raised in finally, so the view is notified whether the download
                        // succeeded, produced no image or threw.
                        OnPropertyChanged("HasNoThumbnail");
                    }
                }
            });
        }
    }
}
