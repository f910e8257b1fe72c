/*
 * Dialog that collects a text description about one content item and submits it as feedback.
 * ConfirmCommand checks that the description is not blank, reads the current user, builds a
 * ContentFeedbackEntity, sends it through the feedback service and tells the user the outcome; it
 * then runs the base confirm. Description and ShowError raise PropertyChanged so the bound input
 * and error hint update. Each service property resolves from SimpleContainer on every read, with
 * no caching.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Entities.Feedback;
using Braletor.Goujianwu.UI.Annotations;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.UI.Commands;
using System.ComponentModel;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// ContentFeedbackDialog.xaml  的交互逻辑
    /// </summary>
    public partial class ContentFeedbackDialog : INotifyPropertyChanged
    {
        #region Fields

        // 构件反馈id
        public static readonly DependencyProperty ContentIdProperty = DependencyProperty.Register(
            "ContentId", typeof(EntityId), typeof(ContentFeedbackDialog), new PropertyMetadata(null)
        );

        /// <summary>
        /// Backing field for Description; ShowError is recomputed whenever it is set.
        /// </summary>
        private string _description;

        private bool _showError;

        #endregion

        #region Dependency Properties

        public EntityId ContentId
        {
            get => (EntityId)GetValue(ContentIdProperty);
            set => SetValue(ContentIdProperty, value);
        }

        #endregion

        #region Constructors

        public ContentFeedbackDialog() : base()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public IAnalyzeService AnalyzeService => SimpleContainer.Container.GetService<IAnalyzeService>();

        // 反馈接口
        public override ICommand ConfirmCommand => new DelegateCommand(async parameter =>
        {
            // 如果输入为空，则显示错误提示，并且阻断提交
            if (string.IsNullOrWhiteSpace(Description))
            {
                // Returning here skips base.ConfirmCommand, so the dialog is not confirmed while
                // the description is blank.
                ShowError = true;
                return;
            }
            // The user lookup may give null or null Data, in which case Email and Mobile are sent
            // as null.
            var getUser = await UserService.GetUser();


            // ShopComponentId is filled only when ContentId is non-null and IsValid; the as-cast
            // gives null if Value is not a long.
            var feedbackEntity = new ContentFeedbackEntity()
            {
                Title = "构件有问题",
                Description = Description.Trim(),
                Email = getUser?.Data?.Email,
                Mobile = getUser?.Data?.Mobile,
                ShopComponentId = ContentId?.IsValid == true ? ContentId.Value as long? : null,
                Type = 2
            };

            var result = await FeedbackService.FeedbackContent(feedbackEntity);
            // Success needs both Result.OK and a Data value equal to "success" in any letter case;
            // only then is the feedback tracked.
            if (result.Result == Result.OK && result.Data.ToLower() == "success")
            {
                ViewService.NotifyInfo("您的反馈已收到，我们会尽快处理");
                AnalyzeService.Track("feedback", feedbackEntity);
            }
            else
            {
                ViewService.NotifyInfo("反馈出错");
            }

            // Runs on both the success and the error path, after the user has been notified.
            base.ConfirmCommand.Execute(parameter);
        });

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged();
                // Recomputing here shows or clears the error hint as the user types;
                // whitespace-only text counts as blank.
                ShowError = string.IsNullOrWhiteSpace(_description);
            }
        }

        public bool ShowError
        {
            get => _showError;
            set
            {
                _showError = value;
                OnPropertyChanged();
            }
        }

        public IFeedbackService FeedbackService => SimpleContainer.Container.GetService<IFeedbackService>();

        public IUserService UserService => SimpleContainer.Container.GetService<IUserService>();

        public IViewService ViewService => SimpleContainer.Container.GetService<IViewService>();

        #endregion

        #region Methods 方法列表

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) //感知属性变化 
        {
            // CallerMemberName fills in the calling property's name when none is passed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
