/*
 * Drives an upgrade dialog. When the view loads, the upgrade manager's check result is stored in
 * Upgrade, which refreshes the version text and whether an upgrade is available. Running
 * UpgradeCommand subscribes to the manager's progress and completion events and then starts the
 * upgrade. Each progress report is eased toward its new value before it is stored, and completion
 * removes both handlers and sets Progress to 1. Setting IsUpgrading or Upgrade also re-queries the
 * view's cancel command.
 */
using System;
using System.Threading;
using System.Windows;
using Braletor.Goujianwu.Core.Entities.Business;
using Braletor.Goujianwu.Core.Events;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.ViewModels;
using Braletor.Goujianwu.UI.Views;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// 升级视图模型
    /// </summary>
    [TargetView(typeof(UpgradeDialog))]
    public class UpgradeViewModel : BaseViewModel
    {
        private bool _isUpgrading;
        public bool IsUpgrading
        {
            get { return _isUpgrading; }
            set
            {
                _isUpgrading = value;
                OnPropertyChanged("IsUpgrading");
                // Re-queries the view's cancel command so its enabled state follows the upgrade
                // state.
                RaiseCanExecuteChanged();
            }
        }

        private double _progress;

        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
                // ProgressText and HasUpgradeFinished are computed from Progress, so every change
                // must announce them as well.
                OnPropertyChanged("ProgressText");
                OnPropertyChanged("HasUpgradeFinished");
            }
        }

        /// <summary>
        /// Compared with a tolerance of 1e-7 rather than exact equality, because Progress is a
        /// double that also receives eased intermediate values.
        /// </summary>
        public bool HasUpgradeFinished => Math.Abs(Progress - 1) < .0000001;

        public string ProgressText
        {
            get
            {
                if (HasUpgradeFinished)
                {
                    // Reading the text once the upgrade has finished also refreshes the cancel
                    // command, so the view picks up the finished state.
                    RaiseCanExecuteChanged();
                    return "恭喜你，升级成功！重启后生效";
                }
                // For example, Progress 0.45678 shows 45.68%. A value of 0, or one outside (0, 1)
                // that is not finished, gives an empty string.
                if (Progress > 0 && Progress < 1) return $"正在升级:{Math.Round(Progress * 100, 2)}%";
                return string.Empty;
            }
        }

        private UpgradeEntity _upgrade;

        /// <summary>
        /// 升级
        /// </summary>
        public UpgradeEntity Upgrade
        {
            get { return _upgrade; }
            set
            {
                _upgrade = value;
                OnPropertyChanged("Upgrade");
                OnPropertyChanged("HasUpgrade");
                OnPropertyChanged("VersionText");
                RaiseCanExecuteChanged();
            }
        }

        public bool HasUpgrade
        {
            get { return Upgrade?.HasUpgrade ?? false; }
        }

        public string VersionText
        {
            get
            {
                if (Upgrade == null) return String.Empty;
                if (HasUpgrade)
                {
                    // The current version comes from the container's IRuntime service each time
                    // the text is read, and the latest version comes from the cloud check result.
                    return "当前版本:" + Container.GetService<IRuntime>().GetGoujianwuVersion() +
                           "\n最新版本:" + Upgrade.CloudVersion;
                }
                else
                {
                    return "当前版本:" + Container.GetService<IRuntime>().GetGoujianwuVersion() +
                           "\n已是最新版本";
                }
                
            }
        }

        /// <summary>
        /// Upgrade operation
        /// </summary>
        public ICommand UpgradeCommand { get; private set; }

        public override void OnInitialized()
        {
            // UpgradeManager must be set before this command runs and before OnLoaded, because
            // both use it without a null check.
            UpgradeCommand = new DelegateCommand(parameter =>
            {
                IsUpgrading = true;
                Progress = 0;
                // The main IGoujianwuUpgrade reports progress and completion through events, not
                // callbacks; both handlers are removed again when the upgrade completes.
                EventHandler<ProgressChangedEventArgs> progressChanged = (o, e) =>
                {
                    var process = e.Progress;
                    // Eases from the current Progress to the reported value, calling back every 10
                    // ms for 0.1 s on the event's thread. The exact value is stored afterwards
                    // because the easing loop stops one step short of its end.
                    ParabolaEaseFunction(Progress, process, .01, 0.1, p => Progress = p);
                    Progress = process;
                };
                // Declared before it is assigned so that the lambda can refer to itself when
                // unsubscribing.
                EventHandler completed = null;
                completed = (o, e) =>
                {
                    UpgradeManager.ProgressChanged -= progressChanged;
                    UpgradeManager.UpgradeCompleted -= completed;
                    // Setting exactly 1 makes HasUpgradeFinished true and switches ProgressText to
                    // the success message.
                    Progress = 1;
                };
                UpgradeManager.ProgressChanged += progressChanged;
                UpgradeManager.UpgradeCompleted += completed;
                UpgradeManager.Upgrade();
            }, null);
        }

        /// <summary>
        /// 二阶运动函数，速度会逐渐根据二次函数衰减减低
        /// 时间到达最终值，无论是否结束，速度变为0
        /// </summary>
        private void ParabolaEaseFunction(double from, double to, double step, double duration, Action<double> callback)
        {
            // The curve f(t) = a·t² + b·t + c starts at from, reaches to at t = duration and has
            // zero slope there, so the motion slows to a stop. For example, from 0.2, to 0.4 and
            // duration 0.1 give a = -20, b = 4 and c = 0.2, so f(0.05) = 0.35.
            var normalDirection = (from - to) / duration / duration;
            var a = normalDirection;
            var b = -2 * normalDirection * duration;
            var c = from;
            var currentTime = 0d;
            // 0.1 / 0.01 gives 10 steps, and currentTime runs from 0 to 0.09, so the last callback
            // falls short of to.
            int times = (int)(duration / step);
            for (int count = 0; count < times; count++)
            {
                // Blocks the calling thread on each step, so the whole call takes about duration
                // seconds.
                Thread.Sleep((int)(step * 1000));
                currentTime = count * step;
                callback(a * currentTime * currentTime + b * currentTime + c);
            }
        }

        /// <summary>
        /// Upgrade Manager
        /// </summary>
        public IGoujianwuUpgrade UpgradeManager { get; set; }

        public override void OnLoaded()
        {
            UpgradeManager.CheckUpgrade((hasUpgrade, upgrade) =>
            {
                // The Upgrade setter refreshes HasUpgrade, VersionText and the cancel command.
                // HasUpgrade reads the entity rather than the hasUpgrade argument.
                Upgrade = upgrade;
            });
        }

        void RaiseCanExecuteChanged()
        {
            // View is reached through dynamic, so at runtime its type must expose a CancelCommand
            // that has RaiseCanExecuteChanged.
            TryInvoke(() =>
            {
                ((dynamic)View).CancelCommand.RaiseCanExecuteChanged();
            });
        }

        public override string Name { get; } = "Upgrade";
    }
}
