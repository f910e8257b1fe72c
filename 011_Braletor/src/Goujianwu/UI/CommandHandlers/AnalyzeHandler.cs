/*
 * Turns a finished command's execution data into one feedback record and sends it through the
 * application service. Handle builds the record from hooks that subclasses supply: module name,
 * feedback type, optional content and headers. It then awaits the send. Any exception from the
 * hooks or the send is passed to Error instead of being thrown.
 */
using System;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers
{
    internal abstract class AnalyzeHandler : RuntimeObject, IExecutionDataHandler
    {
        #region Properties

        private IApplicationService ApplicationService
        {
            get
            {
                // Resolved from the container on first use and cached in _applicationService for
                // later calls.
                return _applicationService ?? (_applicationService = Container.GetService<IApplicationService>());
            }
        }

        #endregion

        #region Methods

        public async void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                var feedback = new FeedbackEntity { Module = GetModule(), Type = GetFeedbackType(), Content = GetContent(data, context) };
                // Each key/value pair a subclass passes to this setter becomes a header on the
                // same record.
                SetHeaders(data, context, (key, value) => feedback.SetHeader(key, value));

                await ApplicationService.Feedback(feedback);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        protected virtual object GetContent(ExecutionData data, IFileSystemContext context)
        {
            return null;
        }

        protected abstract FeedbackType GetFeedbackType();

        protected abstract string GetModule();

        protected abstract void SetHeaders(ExecutionData data, IFileSystemContext context, Action<string, string> setter);

        #endregion

        #region Fields

        private IApplicationService _applicationService;

        #endregion
    }
}
