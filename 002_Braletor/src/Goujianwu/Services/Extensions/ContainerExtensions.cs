/*
 * Registers the services layer into an IoC container in three passes: converters from server and
 * request entities to domain types, a few factory-built helper services, then the long-lived
 * service classes bound from interface to implementation. Several converter classes are registered
 * under two target types so that either the concrete entity or its interface can be asked for.
 */
using Braletor.Goujianwu.Core.Entities.Business;
using Braletor.Goujianwu.Core.Entities.Business.Detail;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Services.Common;
using Braletor.Goujianwu.Services.Converters;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Entities.Detail;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Services.Services;
using Braletor.Goujianwu.Services.Services.Downgrade;
using Braletor.Goujianwu.Services.Services.SearchEngines;
using Braletor.Goujianwu.Services.Services.Store;
using Braletor.Goujianwu.Services.Services.Translators;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Extensions
{
	public static class ContainerExtensions
	{
		/// <summary>
		/// Runs the three private passes in a fixed order: converters, factory-built services,
		/// singletons.
		/// </summary>
		public static void UseGoujianwuServices(this IContainer container)
		{
			container.RegisterConverters();
			container.RegisterServices();
			container.RegisterSingletonServices();
		}

		private static void RegisterConverters(this IContainer container)
		{
			// CategoryConverter is registered twice, once for the CategoryEntity target and once
			// for ICategory; each lambda creates its own converter object when called.
			container.Register<IConverter<ResponseCategoryEntity, CategoryEntity>>(() => new CategoryConverter());
			container.Register<IConverter<ResponseCategoryEntity, ICategory>>(() => new CategoryConverter());
			container.Register<IConverter<RequestSignInEntity, SignInEntity>>(() => new SignInConverter());

			//Model
			container.Register<IConverter<short, ContentType>>(() => new ContentTypeConverter());
			// Same pattern: ContentConverter serves both the ContentEntity and IContent targets.
			container.Register<IConverter<ResponseContentEntity, ContentEntity>>(() => new ContentConverter());
			container.Register<IConverter<ResponseContentEntity, IContent>>(() => new ContentConverter());
			// UserConverter maps ResponseUserEntity to UserEntity only; there is no
			// interface-typed registration for it.
			container.Register<IConverter<ResponseUserEntity, UserEntity>>(() => new UserConverter());

			//Collections
			container.Register<IConverter<ResponseContentCollectionEntity, ContentCollectionEntity>>(() => new ContentsConverter());

			//Detail 类型的转换器
			container.Register<IConverter<ResponseRfaFamilyTypeEntity, RfaFamilyTypeEntity>>(() => new RfaFamilyTypeConverter());
			container.Register<IConverter<ResponseRfaParameterGroupEntity, RfaParameterGroupEntity>>(() => new RfaParameterGroupConverter());
			container.Register<IConverter<ResponseRfaParameterEntity, RfaParameterEntity>>(() => new RfaParameterConverter());
			// DetailedContentConverter answers for both DetailedContentEntity and
			// IDetailedContent, the interface ResponseDetailedContentEntity itself implements.
			container.Register<IConverter<ResponseDetailedContentEntity, DetailedContentEntity>>(() => new DetailedContentConverter());
			container.Register<IConverter<ResponseDetailedContentEntity, IDetailedContent>>(() => new DetailedContentConverter());

			// ContentProcessConverter turns the process reply (nullable content id, sbyte status)
			// into ContentProcessEntity.
			container.Register<IConverter<ResponseContentProcessEntity, ContentProcessEntity>>(() => new ContentProcessConverter());
			// Like SignInConverter, FeedbackConverter starts from a request entity rather than a
			// Response one.
			container.Register<IConverter<RequestFeedbackEntity, FeedbackEntity>>(() => new FeedbackConverter());
			container.Register<IConverter<ResponseUpgradeEntity, UpgradeEntity>>(() => new UpgradeConverter());

			//收藏夹
			container.Register<IConverter<FavoriteContentEntity, System.IO.FileSystemInfo>>(() => new LocalContentFileSystemInfoConverter());
			// FavoriteContentEntity has two converters, told apart only by target type: one yields
			// a FileSystemInfo, this one a path string.
			container.Register<IConverter<FavoriteContentEntity, string>>(() => new LocalContentPathConverter());
		}

		/// <summary>
		/// Binds helper services to lambdas that build a fresh object when called; the three caches
		/// share one generic EntityCache class, one per entity type.
		/// </summary>
		private static void RegisterServices(this IContainer container)
		{
			// Uploader and GoujianwuResponseHandler are factory-built, unlike the upload services
			// registered as singletons below.
			container.Register<IUploader>(() => new Uploader());
			container.Register<IResponseHandler>(() => new GoujianwuResponseHandler());
			container.Register<ICache<ContentEntity>>(() => new EntityCache<ContentEntity>());
			container.Register<ICache<SpaceEntity>>(() => new EntityCache<SpaceEntity>());
			container.Register<ICache<PartitionEntity>>(() => new EntityCache<PartitionEntity>());
		}

		/// <summary>
		/// Binds each service interface to its implementation through Singleton rather than a
		/// factory lambda.
		/// </summary>
		private static void RegisterSingletonServices(this IContainer container)
		{
			//Credential
			container.Singleton<ICredentialManager, CredentialManager>();

			//Service
			container.Singleton<IAuthorizationService, AuthorizationService>();
			// The services from here to IRestServiceFactory are plain one-interface singletons.
			container.Singleton<IUserService, UserService>();
			container.Singleton<ISpaceService, SpaceService>();
			container.Singleton<IPartitionService, PartitionService>();
			container.Singleton<IContentService, ContentService>();
			container.Singleton<IFavoriteContentService, FavoriteContentService>();
			container.Singleton<IAuthorizationProvider, AuthorizationProvider>();
			container.Singleton<ICategoryService, CategoryService>();
			container.Singleton<IApplicationService, ApplicationService>();
			container.Singleton<IRfaService, RfaService>();
			// One call names both IUploadService and IUploadContext for UploadService.
			container.Singleton<IUploadService, IUploadContext, UploadService>();
			container.Singleton<IGcmDaemon, BraletorCloudMessagingDaemon>();
			container.Singleton<IAnalyzeService, AnalyzeService>();
			// StaticFileService is bound here under its interface and again at the end under its
			// own class.
			container.Singleton<IStaticFileService, StaticFileService>();
			container.Singleton<IRestServiceFactory, RestServiceFactory>();

			//综合搜索的实现
			container.Singleton<IMultiSourceSearchEngine, IContentSearchEngine, IntegrationSearchEngine>();

			//公共库
			container.Singleton<IPublicSubjectService, PublicSubjectService>();

			//场景
			container.Singleton<ISceneService, SceneService>();

			//企业空间、品牌、店铺、网盘
			container.Singleton<IEnterpriseSpaceService, EnterpriseSpaceService>();
			container.Singleton<IBrandService, BrandService>();
			container.Singleton<IShopInfoService, ShopInfoService>();
			container.Singleton<INetDiskContentService, NetDiskContentService>();

			//上传、存储、降版本
			container.Singleton<IUploadServiceManager, UploadServiceManager>();
			// Store and downgrade services are separate singletons: DowngradeService, its storage
			// and its monitor each get their own binding.
			container.Singleton<IStoreService, StoreService>();
			container.Singleton<IDowngradeService, DowngradeService>();
			container.Singleton<IDowngradeStorage, DowngradeStorage>();
			container.Singleton<IDowngradeMonitor, DowngradeMonitor>();

			//反馈、翻译、校验、模块点击、文件混淆
			container.Singleton<IFeedbackService, FeedbackService>();
			container.Singleton<ITranslator, TranslatorFactory>();
			container.Singleton<IStringValidator, StringValidator>();
			container.Singleton<IModulesClickRecordService, ModulesClickRecordService>();
			container.Singleton<IContentFileMixService, ContentFileMixService>();
			// RemoteEndpointTemplateService asks for the concrete StaticFileService.
			container.Singleton<StaticFileService, StaticFileService>();
		}
	}
}
