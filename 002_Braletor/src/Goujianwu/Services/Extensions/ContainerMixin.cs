/*
 * Wires the Goujianwu service layer into an IContainer. One public extension method runs three
 * private registration passes in turn. The first registers converters between REST request or
 * response entities and domain entities. The second registers factory-built REST services, the
 * uploader, the response handler and the entity caches. The third registers service interfaces
 * through Singleton. Nothing is resolved here, and the shared UploadService is only built when
 * first requested.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Business.Detail;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Services.Converters;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Entities.Detail;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Services.Services;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using CategoryEntity = Braletor.Goujianwu.Core.Entities.Domain.CategoryEntity;
using FeedbackEntity = Braletor.Goujianwu.Core.Entities.Misc.FeedbackEntity;

namespace Braletor.Goujianwu.Services.Extensions
{
    public static class ContainerMixin
    {
        /// <summary>
        /// This is an extension method, so callers invoke it as container.UseGoujianwuServices().
        /// None of these registrations exist until it has run.
        /// </summary>
        public static void UseGoujianwuServices(this IContainer container)
        {
            RegisterConverters(container);
            RegisterServices(container);
            RegisterSingletonServices(container);
        }

        private static void RegisterConverters(this IContainer container)
        {
            // Each converter is keyed by IConverter of its source and target types, so callers
            // look up a mapping by those two types. Register gets a factory lambda, not an
            // instance.
            container.Register<IConverter<ResponseCategoryEntity, CategoryEntity>>(() => new CategoryConverter());
            container.Register<IConverter<RequestSignInEntity, Core.Entities.SignInEntity>>(() => new SignInConverter());

            container.Register<IConverter<short, ContentType>>(() => new ContentTypeConverter());

            container.Register<IConverter<ResponseContentEntity, ContentEntity>>(() => new ContentConverter());
            // ContentConverter is registered twice: once for the concrete ContentEntity target and
            // once for the IContent interface. Each registration has its own lambda, so the two
            // keys share no instance through this code.
            container.Register<IConverter<ResponseContentEntity, IContent>>(() => new ContentConverter());

            container.Register<IConverter<ResponseUserEntity, UserEntity>>(() => new UserConverter());

            container.Register<IConverter<ResponseContentCollectionEntity, ContentCollectionEntity>>(() => new ContentsConverter());

            container.Register<IConverter<ResponseRfaFamilyTypeEntity, RfaFamilyTypeEntity>>(() => new RfaFamilyTypeConverter());
            container.Register<IConverter<ResponseRfaParameterGroupEntity, RfaParameterGroupEntity>>(() => new RfaParameterGroupConverter());
            container.Register<IConverter<ResponseRfaParameterEntity, RfaParameterEntity>>(() => new RfaParameterConverter());
            container.Register<IConverter<ResponseDetailedContentEntity, DetailedContentEntity>>(() => new DetailedContentConverter());
            // DetailedContentConverter uses the same dual registration, for the concrete
            // DetailedContentEntity and the IDetailedContent interface.
            container.Register<IConverter<ResponseDetailedContentEntity, IDetailedContent>>(() => new DetailedContentConverter());

            container.Register<IConverter<ResponseContentProcessEntity, ContentProcessEntity>>(() => new ContentProcessConverter());

            container.Register<IConverter<RequestFeedbackEntity, FeedbackEntity>>(() => new FeedbackConverter());

            container.Register<IConverter<ResponseUpgradeEntity, Core.Entities.Business.UpgradeEntity>>(() => new UpgradeConverter());
        }

        private static void RegisterServices(this IContainer container)
        {
            // These two REST services are registered under their own class types, with no
            // interface, so they are resolved by concrete type.
            container.Register(() => new BusinessRestService());
            container.Register(() => new AccountRestService());
            container.Register<IUploader>(() => new Uploader());
            container.Register<Tools.Rest.IResponseHandler>(() => new Common.GoujianwuResponseHandler());
            // Each entity type gets its own EntityCache, because each closed ICache type is a
            // separate key.
            container.Register<ICache<ContentEntity>>(() => new EntityCache<ContentEntity>());
            container.Register<ICache<Core.Entities.Domain.SpaceEntity>>(() => new EntityCache<Core.Entities.Domain.SpaceEntity>());
            container.Register<ICache<PartitionEntity>>(() => new EntityCache<PartitionEntity>());
        }

        /// <summary>
        /// Most entries here map an interface to an implementation type and leave construction to
        /// the container.
        /// </summary>
        private static void RegisterSingletonServices(this IContainer container)
        {
            container.Singleton<ICredentialManager, CredentialManager>();
            container.Singleton<IAuthorizationService, AuthorizationService>();
            container.Singleton<IUserService, UserService>();
            container.Singleton<ISpaceService, SpaceService>();
            container.Singleton<IPartitionService, PartitionService>();
            container.Singleton<IContentService, ContentService>();
            container.Singleton<IAuthorizationProvider, AuthorizationProvider>();
            container.Singleton<ICategoryService, CategoryService>();
            container.Singleton<IApplicationService, ApplicationService>();
            container.Singleton<IRfaService, RfaService>();
            // One Lazy backs both IUploadService and IUploadContext, so both hand out the same
            // UploadService. Its Value creates the instance on first access and returns that same
            // instance afterwards.
            var uploadService = new Lazy<UploadService>(() => new UploadService());
            container.Singleton<IUploadService>(() => uploadService.Value);
            container.Singleton<IUploadContext>(() => uploadService.Value);
            container.Singleton<IGcmDaemon, BraletorCloudMessagingDaemon>();
            container.Singleton<IAnalyzeService, AnalyzeService>();
        }
    }
}
