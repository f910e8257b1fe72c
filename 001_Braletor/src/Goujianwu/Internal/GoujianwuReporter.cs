/*
 * Reports install and uninstall events as feedback entries through an application service, and
 * waits for each send to finish before returning.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Internal
{
    internal class GoujianwuReporter : ContainerObject
    {
        private IApplicationService _applicationService;

        private IApplicationService ApplicationService
        {
            get
            {
                // The service is resolved from the container on first access and then cached, so
                // the lookup is deferred until the container has been set up.
                return _applicationService ?? (_applicationService = Container.GetService<IApplicationService>());
            }
        }

        internal void GoujianwuInstalled()
        {
            var task = ApplicationService.Feedback(new FeedbackEntity { Type = FeedbackType.Installed });
            task.Wait();
        }

        internal void GoujianwuUninstalled()
        {
            var task = ApplicationService.Feedback(new FeedbackEntity { Type = FeedbackType.Uninstalled });
            task.Wait();
        }
    }
}
