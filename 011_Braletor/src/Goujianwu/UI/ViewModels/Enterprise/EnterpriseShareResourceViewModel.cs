/*
 * Runs the enterprise resource centre, whose state depends on who is signed in. It loads the
 * current user through the user service. If that user is logged in with an enterprise or
 * enterprise sub-account, it then fetches the enterprise space info for that user's id; in every
 * other case the info is cleared. The load runs once at construction and again each time the user
 * service raises UserStatusChanged. Setting User or EnterpriseSpaceInfo re-announces the flags
 * derived from them, so the view re-reads login, account, space and trial-hint state. Switching
 * pages, or refreshing while the view is active, bumps one of two counters that the view watches
 * to reload that page.
 */
using System;
using System.Windows.Input;

using Braletor.Goujianwu.Core.Config;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Views.Enterprise;

namespace Braletor.Goujianwu.UI.ViewModels.Enterprise {
    /// <summary>
    /// 企业资料库中心
    /// </summary>
    [TargetView(typeof(EnterpriseShareResourceView))]
    public class EnterpriseShareResourceViewModel : BaseViewModel {
        #region Fields

        /// <summary>
        /// Last result of RefreshEnterpriseSpaceInfo; null when there is no user, the user is not
        /// an enterprise account, or the query did not return Ok.
        /// </summary>
        private IEnterpriseSpaceInfo _enterpriseSpaceInfo;
        private string _enterpriseSpaceWebLink;
        private bool[] _fileTypeStates = null;
        /// <summary>
        /// These counters carry no meaning in their value; only the change notice raised on each
        /// increment matters to the view.
        /// </summary>
        private int _sharedComponentRefreshTrigger;
        private int _sharedTempletRefreshTrigger;
        private bool _showTemplatesPage;
        private ICommand _signInCommand;
        private UserEntity _user;

        #endregion

        #region Constructor

        public EnterpriseShareResourceViewModel() {
            // Exceptions thrown before the first await inside the refresh surface here and are
            // passed to Error instead of escaping the event.
            UserService.UserStatusChanged += (o, e) => {
                try {
                    RefreshEnterpriseSpaceInfo();
                } catch (Exception e1) {
                    Error(e1);
                }
            };

            // First load, so the page has data before any status change arrives.
            RefreshEnterpriseSpaceInfo();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The two pages the resource centre hosts: the components and the templates shared to the space.
        /// </summary>
        public SharedEnterpriseComponentResourceViewModel SharedComponentResourceViewModel { get; } = new SharedEnterpriseComponentResourceViewModel();

        public SharedEnterpriseTempletResourceViewModel SharedTempletResourceViewModel { get; } = new SharedEnterpriseTempletResourceViewModel();

        /// <summary>
        /// 企业空间信息
        /// </summary>
        public IEnterpriseSpaceInfo EnterpriseSpaceInfo {
            get { return _enterpriseSpaceInfo; }
            set {
                // The four notices matter because HasEnterpriseSpace, ShowTrialExpiresHint and
                // TrialExpiresHintText compute from this value and have no fields of their own.
                _enterpriseSpaceInfo = value;
                OnPropertyChanged("EnterpriseSpaceInfo");
                OnPropertyChanged("HasEnterpriseSpace");
                OnPropertyChanged("ShowTrialExpiresHint");
                OnPropertyChanged("TrialExpiresHintText");
            }
        }

        /// <summary>
        /// 企业资料库URL
        /// </summary>
        public string EnterpriseSpaceWebLink {
            get {
                // Built only once, by putting the fixed tag into the {0} slot of the configured
                // template; while the template is blank the result stays blank and the build is
                // retried on the next read.
                if (string.IsNullOrWhiteSpace(_enterpriseSpaceWebLink) && !string.IsNullOrWhiteSpace(GlobalMeta.EnterpriseSpaceLink))
                    _enterpriseSpaceWebLink = string.Format(GlobalMeta.EnterpriseSpaceLink, "Desktop_SharedResource");
                return _enterpriseSpaceWebLink;
            }
        }

        public bool[] FileTypeStates {
            get {
                // Created on first read and then always the same two-element instance, first false
                // and second true, so bindings that write into it keep their changes.
                return _fileTypeStates ?? (_fileTypeStates = new[] { false, true });
            }
        }

        public string GjwOperationPhone {
            // The ?. gives null when the container returns no GlobalMeta.
            get { return Container.GetService<GlobalMeta>()?.OperationPhone; }
        }

        /// <summary>
        /// 是否拥有企业空间
        /// </summary>
        public bool HasEnterpriseSpace {
            // True only when the info, its id and the id's validity are all present; comparing
            // with true turns a null anywhere into false.
            get { return EnterpriseSpaceInfo?.EnterpriseSpaceId?.IsValid == true; }
        }

        /// <summary>
        /// 是否已登录企业账号或企业子账号
        /// </summary>
        public bool IsEnterpriseAccountOrSubAccount {
            get {
                if (User != null)
                    return User.AccountType == AccountType.ENTERPRISE || User.AccountType == AccountType.ENTERPRISE_SUB;
                return false;
            }
        }

        /// <summary>
        /// 是否已登录
        /// </summary>
        public bool IsLoggedIn {
            get {
                // This is true for a registered user (UserType.Guest is RegisteredUser), and false
                // when there is no user.
                if (User != null)
                    return User.UserType == UserType.Guest;
                return false;
            }
        }

        /// <summary>
        /// 企业零件族区域，通知刷新界面
        /// </summary>
        public int SharedComponentRefreshTrigger {
            get { return _sharedComponentRefreshTrigger; }
            set {
                _sharedComponentRefreshTrigger = value;
                OnPropertyChanged("SharedComponentRefreshTrigger");
            }
        }

        /// <summary>
        /// 企业模板文件区域，通知刷新界面
        /// </summary>
        public int SharedTempletRefreshTrigger {
            get { return _sharedTempletRefreshTrigger; }
            set {
                _sharedTempletRefreshTrigger = value;
                OnPropertyChanged("SharedTempletRefreshTrigger");
            }
        }

        /// <summary>
        /// 是否显示资料库中模板部分（否的话显示资料库中零件族部分）
        /// </summary>
        public bool ShowTemplatesPage {
            get { return _showTemplatesPage; }
            set {
                _showTemplatesPage = value;
                OnPropertyChanged("ShowTemplatesPage");
                // The page being shown gets its trigger bumped, so it reloads each time it is
                // chosen, even when the same value is set again.
                if (_showTemplatesPage)
                    SharedTempletRefreshTrigger++;
                else
                    SharedComponentRefreshTrigger++;
            }
        }

        /// <summary>
        /// 是否显示试用到期提示
        /// </summary>
        public bool ShowTrialExpiresHint {
            get {
                DateTime result;
                // Example: an ExpDate three days ahead gives a span under 10 days, so the hint
                // shows; a date already past also shows it, and an unparsable date hides it.
                return EnterpriseSpaceInfo != null && DateTime.TryParse(EnterpriseSpaceInfo.ExpDate, out result) && result - DateTime.Now < TimeSpan.FromDays(10);
            }
        }

        /// <summary>
        /// 登录命令
        /// </summary>
        public ICommand SignInCommand {
            get {
                // Created once and cached; failures while opening the login dialog go to Error
                // instead of escaping the command.
                return _signInCommand ?? (_signInCommand = new DelegateCommand(parameter => {
                    try {
                        ViewService.ShowEnterpriseLoginDialog();
                    } catch (Exception e) {
                        Error(e);
                    }
                }));
            }
        }

        /// <summary>
        /// 试用到期提示文本
        /// </summary>
        public string TrialExpiresHintText {
            get {
                if (EnterpriseSpaceInfo == null)
                    return string.Empty;
                DateTime result;
                if (!DateTime.TryParse(EnterpriseSpaceInfo.ExpDate, out result))
                    return string.Empty;
                // A negative span gives the expired text, a span under 10 days gives the text with
                // the date as yyyy-MM-dd, and anything longer gives empty text, matching
                // ShowTrialExpiresHint.
                var span = result - DateTime.Now;
                if (span < TimeSpan.Zero)
                    return "您的免费试用已到期，部分功能将无法继续使用，您可以拨打电话" + _enterpriseSpaceInfo.CellPhone + "获取帮助，感谢您的理解与支持！";
                else if (span < TimeSpan.FromDays(10))
                    return "您的免费试用将于" + result.Date.ToString("yyyy-MM-dd") + "日到期，到期后部分功能将无法继续使用，您可以拨打电话" + _enterpriseSpaceInfo.CellPhone + "获取帮助，感谢您的理解与支持！";
                return string.Empty;
            }
        }

        public UserEntity User {
            get { return _user; }
            set {
                // IsLoggedIn and IsEnterpriseAccountOrSubAccount read User, so they are
                // re-announced with it.
                _user = value;
                OnPropertyChanged("User");
                OnPropertyChanged("IsLoggedIn");
                OnPropertyChanged("IsEnterpriseAccountOrSubAccount");
            }
        }

        public IUserService UserService {
            // Resolved from the container on every access, not cached.
            get { return Container.GetService<IUserService>(); }
        }

        private IEnterpriseSpaceService EnterpriseSpaceService {
            get { return Container.GetService<IEnterpriseSpaceService>(); }
        }

        private GlobalMeta GlobalMeta {
            get { return Container.GetService<GlobalMeta>(); }
        }

        private IViewService ViewService {
            get { return Container.GetService<IViewService>(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnInitialized() { }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="force"></param>
        public override void Refresh(bool force = true) {
            // 当视图未被激活时，跳过刷新
            if (!ViewPathService.GetIsActivated(View))
                return;
            // Same trigger choice as the ShowTemplatesPage setter, but only reached when the view
            // is active.
            if (ShowTemplatesPage)
                SharedTempletRefreshTrigger++;
            else
                SharedComponentRefreshTrigger++;
        }

        /// <summary>
        /// Steps run in order: a user result that is not Ok sets User to null, which makes
        /// IsLoggedIn false, so the info is cleared without a second request.
        /// </summary>
        private async void RefreshEnterpriseSpaceInfo() {
            var userResult = await UserService.GetUser();
            User = userResult.Result == Result.Ok ? userResult.Data : null;
            if (!IsLoggedIn || !IsEnterpriseAccountOrSubAccount) {
                EnterpriseSpaceInfo = null;
                return;
            }

            // The space lookup is keyed by the user id in string form.
            var result = await EnterpriseSpaceService.GetEnterpriseSpaceInfoByUserId(User?.Id?.ToString());
            if (result.Result != Result.Ok) {
                EnterpriseSpaceInfo = null;
                return;
            }
            EnterpriseSpaceInfo = result.Data;
        }

        #endregion
    }
}
