/*
 * Collects a free-text feedback from the user and submits it to the feedback service. Execute
 * prompts through the view service, fetches the user for contact data, builds the feedback entity,
 * sends it, and shows a success or error notice. Exceptions are logged and reported rather than
 * left to escape.
 */
using System;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Entities.Feedback;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    /// Asks the user for a feedback text and sends it as feedback of the parameter's type and title (a
    /// FeedBackParameters: the search results card sends its keyword as title), tracking it with the region
    /// it came from.
    /// </summary>
    public class FeedBackCommand : LogObject, ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        /// <summary>
        /// Callers cannot await this async void method; the catch keeps its exceptions from
        /// escaping.
        /// </summary>
        public async void Execute(object parameter)
        {
            var parameters = parameter as FeedBackParameters;
            var viewService = Container.GetService<IViewService>();
            try
            {
                var input = await viewService.PromptForInput(new FeedbackInputEntity());
                // Cancelled or blank input ends here silently, with nothing sent.
                if (string.IsNullOrWhiteSpace(input?.Description))
                {
                    return;
                }

                var user = await Container.GetService<IUserService>().GetUser();
                // Type stays null when FeedbackType is missing or not an integer, e.g. "3" gives 3
                // and "abc" gives null.
                var feedback = new ContentFeedbackEntity
                {
                    Title = parameters?.Title,
                    Description = input.Description.Trim(),
                    Email = user?.Data?.Email,
                    Mobile = user?.Data?.Mobile,
                    Type = int.TryParse(parameters?.FeedbackType, out var type) ? type : (int?)null
                };
                var result = await Container.GetService<IFeedbackService>().FeedbackContent(feedback);
                // Success needs both an OK result and a data string equal to "success", ignoring
                // case.
                if (result.Result == Result.OK && result.Data?.ToLower() == "success")
                {
                    viewService.NotifyInfo("您的反馈已收到，我们会尽快处理");
                    // Only successful feedback is tracked, along with its trigger region.
                    Container.GetService<IAnalyzeService>().Track("feedback", new { feedback, parameters?.TriggerRegion });
                }
                else
                {
                    viewService.NotifyInfo("反馈出错");
                }
            }
            catch (Exception e)
            {
                Error(e);
                viewService?.NotifyInfo("反馈出错");
            }
        }

        [GoujianwuInput(Label = "意见反馈")]
        internal class FeedbackInputEntity
        {
            [GoujianwuInputProperty(Label = "请描述您想找的构件", AllowEmpty = false)]
            public string Description { get; set; }
        }
    }
}
