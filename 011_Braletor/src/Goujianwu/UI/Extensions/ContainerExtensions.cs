using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.Goujianwu.UI.Converters;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Services.Providers;
using Braletor.Goujianwu.UI.Views.Login;

namespace Braletor.Goujianwu.UI.Extensions
{
    public static class ContainerExtensions
    {
        /// <summary>
        /// Registers the library window's services, the ones its code resolves from the container and
        /// implements itself: views and popups, the dispatcher, thumbnails and icons, the converters to
        /// file-system items, and the family type selection the dialog process talks to. Services and
        /// providers are singletons (they hold caches and state); converters are made anew on each resolve.
        /// </summary>
        public static void UseGarvaVel(this IContainer container)
        {
            container.Singleton<IViewService>(() =>
            {
                // The login dialog the view service shows, made anew on each resolve. Registered with the view
                // service so that registering touches no window type before a view is shown.
                container.Register(typeof(LoginDialog), () => new LoginDialog(), false);
                return new ViewService();
            });
            container.Singleton<IPopupMessageService>(() => new PopupMessageService());
            container.Singleton<IFileSystemViewService>(() => new FileSystemViewServiceAdapter());
            container.Singleton<IDispatcherService>(() => new DispatcherService());
            container.Singleton<IFeaturesService>(() => new FeaturesService());

            container.Singleton<ICategoryIconProvider>(() => new CategoryIconProvider());
            container.Singleton<IIconFontProvider>(() => new IconFontProvider());
            container.Singleton<IImageSourceProvider<IContent>>(() => new ContentThumbnailProvider());
            container.Singleton<IImageSourceProvider<ContentId>>(() => new ContentIdThumbnailProvider());
            container.Singleton<IImageSourceProvider<ContentSourceId>>(() => new ContentSourceIdThumbnailProvider());
            container.Singleton<IImageSourceProvider<FavoriteContentEntity>>(() => new FavoriteContentThumbnailProvider());
            container.Singleton<IImageSourceProvider<ISearchableContent>>(() => new SearchContentThumbnailProvider());
            container.Singleton<IImageSourceProvider<string>>(() => new UriThumbnailProvider());

            container.Register<IAsyncConverter<IContent, FileSystemItem>>(() => new ContentFileSystemConverter());
            container.Register<IAsyncConverter<ProjectEntity, FileSystemItem>>(() => new ProjectFileSystemItemConverter());
            container.Register<IAsyncConverter<FavoriteContentEntity, FileSystemItem>>(() => new LocalContentConverter());
            container.Register<IConverter<ProjectContentEntity, FileSystemItem>>(() => new ProjectContentFileSystemItemConverter());
            container.Register<IConverter<RecentContentEntity, FileSystemItem>>(() => new RecentContentFileSystemItemConverter());

            var selectFamilyTypeService = new SelectFamilyTypeService();
            container.Singleton(selectFamilyTypeService);
            container.Singleton<ISelectFamilyTypeService>(selectFamilyTypeService);
            container.Singleton(() => new SelectFamilyTypeCommunicationService());
        }
    }
}
