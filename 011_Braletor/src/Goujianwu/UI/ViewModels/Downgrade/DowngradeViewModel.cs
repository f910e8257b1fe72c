/*
 * Drives the family downgrade window. Choosing a file sets SelectedFilePath, which starts an
 * asynchronous read of the file's version. That read then rebuilds the list of lower target
 * versions and clears any chosen target. StartDowngradeCommand checks the inputs, uploads the
 * file, creates a downgrade job and records it with the downgrade monitor. It then resets the
 * form, hides the window and shows a start notice. When the monitor later reports the job,
 * OnDowngradeReported shows a finish, success or failure dialog on the window's thread. Errors are
 * passed to Error rather than rethrown.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Revit.RevitFileSSViewer.Enums;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Views.Downgrade;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.ViewModels.Downgrade
{
    [TargetView(typeof(DowngradeWindow))]
    public class DowngradeViewModel : BaseViewModel
    {
        /// <summary>
        /// The lowest version offered as a target. A source is treated as supported only when its
        /// version is strictly greater than this.
        /// </summary>
        private const int MinTargetVersion = 2016;

        private int[] _alternativeDowngradeVersions;
        private DowngradeWindow _downgradeWindow;
        private bool _isLaunchingDowngrade;
        private string _selectedFilePath;
        private ICommand _selectFileCommand;

        private int? _sourceRfaVersion;
        private ICommand _startDowngradeCommand;
        private int? _targetDowngradeVersion;
        /// <summary>
        /// A new list makes any earlier choice meaningless, so the target is cleared before
        /// notifying.
        /// </summary>
        public int[] AlternativeDowngradeVersions
        {
            get => _alternativeDowngradeVersions;
            set
            {
                _alternativeDowngradeVersions = value;
                this.TargetDowngradeVersion = null;
                this.OnPropertyChanged();

                this.OnPropertyChanged(nameof(IsAnyDowngradeVersion));
            }
        }

        public bool IsAnyDowngradeVersion => this.AlternativeDowngradeVersions?.Any() ?? false;

        public bool IsFileSelected => !string.IsNullOrWhiteSpace(this.SelectedFilePath);

        public bool IsLaunchingDowngrade
        {
            get => _isLaunchingDowngrade;
            set
            {
                _isLaunchingDowngrade = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Checks File.Exists on every read, so it can change without any notification if the file
        /// is removed.
        /// </summary>
        public bool IsReady => !string.IsNullOrWhiteSpace(this.SelectedFilePath) &&
                               File.Exists(this.SelectedFilePath) &&
                               this.TargetDowngradeVersion.HasValue;

        /// <summary>
        /// A missing version counts as 0. So null gives false, 2016 gives false and 2017 gives
        /// true.
        /// </summary>
        public bool IsSourceVersionSupported => this.SourceRfaVersion.GetValueOrDefault(0) > MinTargetVersion;

        public string SelectedFilePath
        {
            get => _selectedFilePath;
            // The version parse started at the end of this setter is async. SourceRfaVersion and
            // the target list therefore update only after this setter returns.
            set
            {
                _selectedFilePath = value;
                this.OnPropertyChanged();
                this.OnPropertyChanged(nameof(IsFileSelected));
                this.OnPropertyChanged(nameof(IsReady));

                this.ParseSourceFileVersion();
            }
        }

        /// <summary>
        /// Created once on first access and then reused.
        /// </summary>
        public ICommand SelectFileCommand =>
            _selectFileCommand ??
            (_selectFileCommand = new DelegateCommand(async parameter =>
            {
                try
                {
                    this.SelectedFilePath =
                        await this.Container.GetService<IViewService>().SelectLocalFile("选择要降级的族文件", "Revit族文件(*.rfa)|*.rfa");
                }
                catch (Exception e)
                {
                    // Clearing the path starts another version parse, which ends with no source
                    // version and no target list.
                    this.Error(e);
                    this.SelectedFilePath = null;
                }
            }));

        public int? SourceRfaVersion
        {
            get => _sourceRfaVersion;
            set
            {
                _sourceRfaVersion = value;
                this.OnPropertyChanged();
                this.OnPropertyChanged(nameof(IsSourceVersionSupported));
            }
        }

        /// <summary>
        /// Steps run in order and stop at the first thrown exception. The finally block always
        /// clears IsLaunchingDowngrade.
        /// </summary>
        public ICommand StartDowngradeCommand =>
            _startDowngradeCommand ??
            (_startDowngradeCommand = new DelegateCommand(async parameter =>
            {
                try
                {
                    this.IsLaunchingDowngrade = true;

                    // 1. 校验文件存在

                    if (!File.Exists(this.SelectedFilePath))
                    {
                        throw new Exception("file not existed");
                    }

                    // 2. 校验目标降级版本选择

                    var targetDowngradeVersion = this.TargetDowngradeVersion ?? throw new Exception("target downgrade version is null");
                    // Both versions are read before the upload, so a missing choice stops the
                    // launch without uploading anything.
                    var sourceRfaVersion = this.SourceRfaVersion ?? throw new Exception("source rfa version is null");

                    // 3. 文件自动上传

                    var fileId = await this.Container.GetService<IStoreService>().UploadFile(this.SelectedFilePath);
                    if (fileId == null)
                    {
                        throw new Exception("fail to upload file");
                    }

                    // 4. 创建降级任务

                    var downgradeData = await this.Container.GetService<IDowngradeService>().Create(new EntityId(fileId), targetDowngradeVersion,
                        sourceRfaVersion, Path.GetFileName(this.SelectedFilePath));

                    if (downgradeData == null)
                    {
                        throw new Exception("fail to launch downgrade");
                    }

                    // Stores the local path and both versions on the job data. OnDowngradeReported
                    // later reads LocalFilePath from this data to name the source file.
                    downgradeData.LocalFilePath = this.SelectedFilePath;
                    downgradeData.SourceVersion = sourceRfaVersion;
                    downgradeData.TargetVersion = targetDowngradeVersion;
                    // 5. 通知用户

                    var userService = this.Container.GetService<IUserService>();
                    // The user service is optional. Without it, or without a normal result, UserId
                    // is left as the service returned it.
                    var userResult = userService != null ? await userService.GetUser() : null;
                    if (userResult != null && userResult.Result == Result.Normal)
                    {
                        downgradeData.UserId = userResult.Data?.Id;
                    }

                    TrackDowngrade(downgradeData);

                    // Once recorded, the monitor's later report reaches OnDowngradeReported
                    // through the handler added in OnInitialized.
                    this.Container.GetService<IDowngradeMonitor>()?.Record(downgradeData);

                    // Clears the form before hiding, so the next time the window opens it starts
                    // empty.
                    this.Resume();

                    this.DowngradeWindow.Hide();

                    // The start notice uses the window's OwnerPtr as its owner even though the
                    // window is now hidden.
                    DowngradeNotifyStartDialog.Get().Display(this.DowngradeWindow.OwnerPtr);
                }
                catch (Exception e)
                {
                    this.Error(e);
                }
                finally
                {
                    this.IsLaunchingDowngrade = false;
                }
            }));

        public int? TargetDowngradeVersion
        {
            get => _targetDowngradeVersion;
            set
            {
                _targetDowngradeVersion = value;
                this.OnPropertyChanged();
                this.OnPropertyChanged(nameof(IsReady));
            }
        }

        /// <summary>
        /// Looked up lazily from View and then cached. It is null if View is not a DowngradeWindow,
        /// and the later calls on it dereference it.
        /// </summary>
        private DowngradeWindow DowngradeWindow => _downgradeWindow ?? (_downgradeWindow = this.View as DowngradeWindow);

        /// <summary>
        /// Once the window has its view model, the monitor's report of a finished job shows its result.
        /// </summary>
        public override void OnInitialized()
        {
            // The handler is added only when the container provides a monitor. Without one,
            // finished jobs show no dialog.
            base.OnInitialized();
            var downgradeMonitor = this.Container.GetService<IDowngradeMonitor>();
            if (downgradeMonitor != null)
            {
                downgradeMonitor.Reported += this.OnDowngradeReported;
            }
        }

        public void Resume()
        {
            // Setting the path to null also starts a version parse. That parse finishes later and
            // clears the version, the target list and the target again.
            this.SelectedFilePath = null;
            this.SourceRfaVersion = null;
            this.AlternativeDowngradeVersions = null;
            this.TargetDowngradeVersion = null;
            this.IsLaunchingDowngrade = false;
        }

        /// <summary>
        /// The monitor reports from its polling thread, so the result is shown on the window's thread,
        /// owned as the window was: the Success or Failure dialog, or, while the window is open again
        /// for another file, the Finish notice that hides itself.
        /// </summary>
        private void OnDowngradeReported(object sender, IDowngradeData downgradeData)
        {
            try
            {
                var sourceName = Path.GetFileName(downgradeData.LocalFilePath);
                // Only the Reported status counts as success. Every other status leads to the
                // failure or finish-failed display.
                var isSuccessful = downgradeData.Status == DowngradeStatus.Reported;
                this.TryInvoke(() =>
                {
                    // Read inside the invoked action so the window is accessed on its own thread.
                    var owner = this.DowngradeWindow?.OwnerPtr;
                    if (this.DowngradeWindow?.IsVisible == true)
                    {
                        DowngradeNotifyFinishDialog.Get().Display(isSuccessful, sourceName, downgradeData.Name, owner);
                    }
                    else if (isSuccessful)
                    {
                        DowngradeNotifySuccessDialog.Get().Display(sourceName, downgradeData.Name, owner);
                    }
                    else
                    {
                        DowngradeNotifyFailureDialog.Get().Display(sourceName, owner);
                    }
                });
            }
            catch (Exception e)
            {
                this.Error(e);
            }
        }

        /// <summary>
        /// async void, started from the SelectedFilePath setter. Every outcome ends in the finally
        /// block, so the target list always matches the latest SourceRfaVersion, including null.
        /// </summary>
        private async void ParseSourceFileVersion()
        {
            try
            {
                // Only a Normal result is trusted. Any other result clears the version rather than
                // keeping the previous file's version.
                var result = await this.Container.GetService<IRevitFileStorageService>().ExtractVersionAsync(this.SelectedFilePath);
                if (result.Result == Result.Normal)
                {
                    this.SourceRfaVersion = result.Data;
                }
                else
                {
                    this.SourceRfaVersion = null;
                }
            }
            catch (Exception e)
            {
                this.Error(e);
                this.SourceRfaVersion = null;
            }
            finally
            {
                this.RefreshAlternativeDowngradeVersion();
            }
        }

        private void RefreshAlternativeDowngradeVersion()
        {
            try
            {
                if (!this.SourceRfaVersion.HasValue)
                {
                    this.AlternativeDowngradeVersions = null;
                    return;
                }

                // Each RevitVersion value is taken as an int and kept when it lies from
                // MinTargetVersion up to, but not including, the source. For example, if the enum
                // holds 2016 to 2020 and the source is 2019, the list is 2016, 2017 and 2018. A
                // source of 2016 gives an empty list, so IsAnyDowngradeVersion is false.
                this.AlternativeDowngradeVersions = Enum.GetValues(typeof(RevitVersion)).Cast<int>().Where(version =>
                        version >= MinTargetVersion && version < this.SourceRfaVersion)
                    .ToArray();
            }
            catch (Exception e)
            {
                this.Error(e);
                this.AlternativeDowngradeVersions = null;
            }
            finally
            {
                // Runs after every path, including the early return. The
                // AlternativeDowngradeVersions setter has already cleared the target, and this
                // clears it again.
                this.TargetDowngradeVersion = null;
            }
        }

        /// <summary>
        /// Returns quietly when either the data or the analytics service is missing. Exceptions are
        /// reported, not rethrown, so tracking never stops the launch.
        /// </summary>
        private void TrackDowngrade(IDowngradeData downgradeData)
        {
            try
            {
                if(downgradeData == null)
                {
                    return;
                }

                var analyzeService = this.Container.GetService<IAnalyzeService>();
                if(analyzeService == null)
                {
                    return;
                }

                // The userId field is filled from downgradeData.Id converted to Int64, and
                // filename holds only the name part of the local path.
                analyzeService.Track("downgrade", new
                {
                    userId = downgradeData.Id?.AsInt64(),
                    filename = Path.GetFileName(downgradeData.LocalFilePath),
                });
            }
            catch (Exception e)
            {
                this.Error(e);
            }
        }
    }
}
