/*
 * Ribbon item for one recently used family, created from an element id and a thumbnail size. The
 * family is looked up again on each access in the active document. The thumbnail is built on first
 * read through the dispatcher service and then cached. Services come from a lazily created
 * container helper shared by all instances, and placing code calls RaiseFamilyPlaced to notify
 * listeners.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.UI.Interfaces;
using Autodesk.Revit.UI;

namespace Braletor.RalreNix.Entities
{
	internal class FamilyData : Autodesk.Windows.RibbonCommandItem, IRevitTask
	{
		private static readonly object Locker = new object();

		private static ContainerHelper _helper;

		private static IImageSourceProvider<RecentContentEntity> _recentThumbnailProvider;

		private IDispatcherService _dispatcherService;

		private ImageSource _thumbnail;

		public DateTime CreateTime { get; }

		/// <summary>
		/// Null when the content id does not hold an ElementId, which makes Family null too.
		/// </summary>
		public ElementId FamilyId => Content.Id.Value as ElementId;
		public string FamilyName => Family?.Name;

		public ImageSource Thumbnail => _thumbnail ?? (_thumbnail = GenerateThumbnail(ThumbnailSize));

		internal RecentContentEntity Content { get; }

		internal Family Family {
			get {
				var id = FamilyId;

				if (id == null) {
					return null;
				}

				// Resolved each time, so the result follows whichever document is active and is
				// null when none is.
				return Helper.GetService<UIApplication>().ActiveUIDocument
					?.Document.GetElement(id) as Family;
			}
		}

		protected static IImageSourceProvider<RecentContentEntity> RecentThumbnailProvider => _recentThumbnailProvider
			?? (_recentThumbnailProvider = Helper.GetService<IImageSourceProvider<RecentContentEntity>>());

		private static ContainerHelper Helper {
			get {
				// Double-checked lock: the helper is created once even when several threads read
				// it at the same time.
				if (_helper == null) {
					lock (Locker) {
						if (_helper == null) {
							_helper = new ContainerHelper();
						}
					}
				}

				return _helper;
			}
		}

		private IDispatcherService DispatcherService => _dispatcherService ?? (_dispatcherService = Helper.GetService<IDispatcherService>());

		private Size ThumbnailSize { get; }

		internal FamilyData(ElementId id, Size thumbnailSize)
		{
			ThumbnailSize = thumbnailSize;
			Content = new RecentContentEntity(new EntityId(id)) {
			};
			CreateTime = DateTime.Now;
		}

		private class ContainerHelper : ContainerObject
		{
			public T GetService<T>() => Container.GetService<T>();
		}

		protected virtual ImageSource GenerateThumbnail(Size size)
		{
			// The provider runs through the dispatcher; an error is logged and returns null, which
			// the Thumbnail property does not cache, so a later read tries again.
			return DispatcherService.DispatcherInvoke(() => {
				try {
					var imageSize = new System.Windows.Size(size.Width, size.Height);
					return RecentThumbnailProvider.ProvideImageSource(Content, imageSize);
				}
				catch (Exception e) {
					this.Error(e);
					return null;
				}
			});
		}

		public event EventHandler FamilyPlaced;

		/// <summary>
		///     此方法负责触发构件放置事件
		/// </summary>
		internal void RaiseFamilyPlaced()
		{
			try {
				// 放置构件后，触发事件
				FamilyPlaced?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception e) {
				this.Error(e);
			}
		}
	}
}
