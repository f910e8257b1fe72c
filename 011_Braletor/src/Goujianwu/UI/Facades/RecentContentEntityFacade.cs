/*
 * Wraps a recently used content entity for display and placement, exposing the entity's name, a
 * 100 by 100 thumbnail and a command that applies the entity and then reports the placement. Each
 * service it needs is resolved from Container on first access and cached in a backing field, so
 * nothing is resolved until a property that uses it is read. Placement runs the apply step first
 * and sends feedback only when that step returns data. Project details are attached only when the
 * current project can be read.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    internal class RecentContentEntityFacade : ObservableObject, IFacade<RecentContentEntity>
    {
        private IApplicationService _applicationService;
        private IContentApplyService _contentApplyService;
        private IImageSourceProvider<RecentContentEntity> _imageSourceProvider;
        private ICommand _placeCommand;
        private IRevitInfoService _revitInfoService;
        private ImageSource _thumbnail;
        private IViewService _viewService;
        private readonly Size _thumbnailSize = new Size(100, 100);

        public RecentContentEntityFacade(RecentContentEntity model)
        {
            Model = model;
        }

        public string DisplayName => Model.Name;

        public RecentContentEntity Model { get; }

        /// <summary>
        /// The command is created once, on first read. An exception from the apply step is logged
        /// and passed to ViewService.NotifyError, while one raised while building or sending
        /// feedback is only logged, so a placement that succeeded is not reported as failed.
        /// </summary>
        public ICommand PlaceCommand => _placeCommand ?? (_placeCommand = new DelegateCommand(
            async parameter =>
            {
                try
                {
                    var applyData = await ContentApplyService.Apply(Model);
                    // A null result from the apply step ends the command without sending feedback.
                    if (applyData != null)
                        try
                        {
                            // 反馈指令
                            var feedback = new FeedbackEntity
                            {
                                Type = FeedbackType.FamilyPlace,
                                Module = "私有构件_本地构件:最近使用"
                            }
                                .SetHeader("fromRibbon", false.ToString())
                                .SetHeader("id", Model.Id.ToString())
                                .SetHeader("familyName", applyData.FamilyName)
                                .SetHeader("familyTypeName", applyData.FamilyTypeName);

                            var projectResult = await RevitInfoService.GetCurrentProject();
                            // If the project lookup fails or returns no project, the feedback is
                            // still sent, just without content.
                            if (projectResult.Result == Result.Success)
                            {
                                var project = projectResult.Data;
                                if (project != null) feedback.Content = new {content = new {name = project.Name, path = project.PathName}};
                            }

                            await ApplicationService.Feedback(feedback);
                        }
                        catch (Exception e)
                        {
                            Error(e);
                        }
                }
                catch (Exception e)
                {
                    Error(e);
                    ViewService.NotifyError("布置族出现问题");
                }
            }, null));

        /// <summary>
        /// The ?? pattern caches only non-null results, so if the container returns null,
        /// resolution is attempted again on the next read. The same holds for the other service
        /// properties below.
        /// </summary>
        public IRevitInfoService RevitInfoService => _revitInfoService ??
                                                      (_revitInfoService =
                                                          Container.GetService<IRevitInfoService>());

        /// <summary>
        /// A null provider or a null image leaves the field empty, so the thumbnail is requested
        /// again on every read until one is produced.
        /// </summary>
        public ImageSource Thumbnail => _thumbnail ??
                                        (_thumbnail =
                                            ImageSourceProvider?.ProvideImageSource(Model, _thumbnailSize));

        private IApplicationService ApplicationService => _applicationService ??
                                                          (_applicationService =
                                                              Container.GetService<IApplicationService>());

        private IContentApplyService ContentApplyService => _contentApplyService ??
                                                            (_contentApplyService =
                                                                Container.GetService<IContentApplyService>());

        private IImageSourceProvider<RecentContentEntity> ImageSourceProvider => _imageSourceProvider ??
                                                                                 (_imageSourceProvider =
                                                                                     Container
                                                                                         .GetService<IImageSourceProvider
                                                                                             <RecentContentEntity>>());

        private IViewService ViewService => _viewService ??
                                            (_viewService =
                                                Container.GetService<IViewService>());
    }
}
