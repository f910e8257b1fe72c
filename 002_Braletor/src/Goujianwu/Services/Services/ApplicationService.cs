/*
 * Wraps three calls to the "business" service (upgrade check, release notes and feedback),
 * returning a ResultWrapper from each instead of letting exceptions escape. The converters and the
 * user service are resolved from the container on first access and cached in the fields. Each
 * method logs a caught exception and returns a failed wrapper carrying its message. On the normal
 * path, success is judged only by whether the fetched payload is non-null.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Business;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Requests.Analyze;
using Braletor.Goujianwu.Services.Requests.Application;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.Goujianwu.Services.Services
{
    internal class ApplicationService : HttpService, IApplicationService
    {
        private IConverter<RequestFeedbackEntity, FeedbackEntity> _feedbackConverter;
        private IConverter<ResponseUpgradeEntity, UpgradeEntity> _upgradeConverter;
        private IUserService _userService;

        public ApplicationService() : base("business")
        {
        }

        public string Name { get; } = "ApplicationWebApiService";

        /// <summary>
        /// Looked up on first access and then cached; the two properties below follow the same
        /// pattern.
        /// </summary>
        private IConverter<RequestFeedbackEntity, FeedbackEntity> FeedbackConverter
            => _feedbackConverter ?? (_feedbackConverter =
                   Container.GetService<IConverter<RequestFeedbackEntity, FeedbackEntity>>());

        private IConverter<ResponseUpgradeEntity, UpgradeEntity> UpgradeConverter
            => _upgradeConverter ?? (_upgradeConverter =
                   Container.GetService<IConverter<ResponseUpgradeEntity, UpgradeEntity>>());

        private IUserService UserService => _userService ?? (_userService = Container.GetService<IUserService>());

        public async Task<ResultWrapper<UpgradeEntity>> CheckUpgrade()
        {
            try
            {
                var request = new LatestPluginRequestData
                {
                    CurrentVersion = Runtime.GetGoujianwuVersion()
                };
                var entity = await FetchAsync<ResponseUpgradeEntity>(request).ConfigureAwait(false);
                // The converter is called even when entity is null; the success flag depends only
                // on entity, not on the converted value.
                return ResultWrapper<UpgradeEntity>.CreateByBoolean(entity != null, UpgradeConverter.Convert(entity));
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper<UpgradeEntity>.CreateByBoolean(false, null, e.Message);
            }
        }

        public async Task<ResultWrapper<ReleaseNoteEntity[]>> GetReleaseNotes()
        {
            try
            {
                var entities = await FetchAsync<ReleaseNoteEntity[]>(new ReleaseNotesRequestData()).ConfigureAwait(false);
                // Only a null array marks failure here; an empty array still counts as success.
                return ResultWrapper<ReleaseNoteEntity[]>.CreateByBoolean(entities != null, entities);
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper<ReleaseNoteEntity[]>.CreateByBoolean(false, null, e.Message);
            }
        }

        public async Task<ResultWrapper> Feedback(FeedbackEntity feedback)
        {
            try
            {
                var user = await UserService.GetUser();
                // Feedback needs a user id, so a failed lookup returns early with "No user id" and
                // no request is sent.
                if (user.Result != Result.Success)
                    return ResultWrapper.CreateByBoolean(false, "No user id");
                var request = new BehaviorRequestData
                {
                    UserId = user.Data.Id.ToString(),
                    Feedback = FeedbackConverter.ConvertBack(feedback)
                };
                var result = await FetchAsync<object>(request).ConfigureAwait(false);
                // The response body is not read; any non-null object counts as accepted.
                return ResultWrapper.CreateByBoolean(result != null);
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper.CreateByBoolean(false, e.Message);
            }
        }
    }
}
