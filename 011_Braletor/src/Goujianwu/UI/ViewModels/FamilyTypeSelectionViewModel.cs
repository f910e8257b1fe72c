/*
 * Drives a dialog where the user picks one type of a family file and waits for that file to
 * download. Setting Content copies its name (without a trailing .rfa) and its type list, which
 * RefreshDisplayFamilyTypes turns into selectable facades with the first one selected. Selection
 * events push the chosen name to the dialog. OnLoaded starts Download when no local path is known,
 * and the view model passes itself as IProgress, so reported values flow into Progress,
 * ProgressText and HasDownloaded. HasDownloaded re-evaluates the view's ConfirmCommand, so
 * confirming follows the download state.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Views;
using System;
using System.IO;
using System.Linq;

namespace Braletor.Goujianwu.UI.ViewModels
{
    public class FamilyTypeSelectionViewModel : BaseViewModel, IProgress
    {
        private IDetailedContent _content;

        private FamilyTypeFacade[] _displayFamilyTypes;

        private string _familyName;

        private string[] _familyTypes;

        private bool _hasDownloaded;

        private double _progress;

        private string _progressText;

        private IRfaService _rfaService;

        private string _selectedFamilyTypeName;

        private bool _showProgress = true;

        private IViewService _viewService;

        public override string Name { get; } = "FamilyTypeSelection";

        public FamilyTypeSelectionViewModel(IView view)
        {
            View = view;
        }

        public IDetailedContent Content
        {
            get { return _content; }
            set
            {
                _content = value;
                // FamilyName is set before FamilyTypes because RefreshDisplayFamilyTypes falls
                // back to FamilyName when there are no usable type names; Content must be non-null
                // here.
                FamilyName = _content.Name;
                FamilyTypes = _content.FamilyTypes;
                OnPropertyChanged();
            }
        }

        public FamilyTypeFacade[] DisplayFamilyTypes
        {
            get { return _displayFamilyTypes; }
            set
            {
                _displayFamilyTypes = value;
                OnPropertyChanged();
            }
        }

        public string FamilyName
        {
            get { return _familyName; }
            set
            {
                // Strips a case-insensitive .rfa extension, so "Door.RFA" becomes "Door"; null
                // stays null.
                _familyName = value?.ToLower().EndsWith(".rfa") == true
                    ? value.Substring(0, value.Length - 4)
                    : value;
                OnPropertyChanged();
            }
        }

        public string[] FamilyTypes
        {
            get { return _familyTypes; }
            set
            {
                _familyTypes = value;
                RefreshDisplayFamilyTypes();
                OnPropertyChanged();
            }
        }

        public bool HasDownloaded
        {
            get { return _hasDownloaded; }
            private set
            {
                _hasDownloaded = value;
                OnPropertyChanged();
                // View is accessed dynamically, so the view must expose a ConfirmCommand member;
                // its enabled state is refreshed whenever the download state changes.
                RaiseCanExecuteChanged(((dynamic) View).ConfirmCommand);
            }
        }

        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                // Progress is a 0–1 fraction; a value within 1e-6 of 1 counts as finished and sets
                // HasDownloaded, while lower values never clear it here.
                if (Math.Abs(_progress - 1) < 0.000001)
                {
                    HasDownloaded = true;
                }
                RefreshProgressText();
                OnPropertyChanged();
            }
        }

        public string ProgressText
        {
            get { return _progressText; }
            set
            {
                _progressText = value;
                OnPropertyChanged();
            }
        }

        public string SelectedFamilyTypeName
        {
            get { return _selectedFamilyTypeName; }
            set
            {
                _selectedFamilyTypeName = value;
                // Only a FamilyTypeSelectionDialog view receives the selected name; any other view
                // just gets the property change.
                var dialog = View as FamilyTypeSelectionDialog;
                if (dialog != null)
                {
                    dialog.SelectedFamilyType = value;
                }
                OnPropertyChanged();
            }
        }

        public bool ShowProgress
        {
            get { return _showProgress; }
            set
            {
                _showProgress = value;
                OnPropertyChanged();
            }
        }

        public string TriggerRegion { get; set; }

        private IRfaService RfaService => _rfaService ?? (_rfaService = Container.GetService<IRfaService>());

        private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        /// <summary>
        /// Incoming values are divided by 100, so a report of 45 sets Progress to 0.45.
        /// </summary>
        public void ReportProgress(double progress, object userData) => Progress = progress / 100.0;

        public override void OnLoaded()
        {
            Info("Family Type Selection Dialog Loaded");
            try
            {
                if (Content != null)
                {
                    // A non-empty ContentLocalPath means the file is already local, so the
                    // progress bar is hidden and no download starts.
                    HasDownloaded = !string.IsNullOrWhiteSpace(Content.ContentLocalPath);
                    ShowProgress = !HasDownloaded;
                    if (ShowProgress) Download();
                }
                else if (!string.IsNullOrWhiteSpace(FamilyName) && DisplayFamilyTypes != null)
                {
                    // Without Content, a family name plus prepared DisplayFamilyTypes counts as
                    // already available, with progress hidden.
                    HasDownloaded = true;
                    ShowProgress = !HasDownloaded;
                }
            }
            catch (Exception e) { Error(e); }
        }

        private FamilyTypeFacade CreateFamilyType(string name)
        {
            var familyType = new FamilyTypeFacade(name);
            familyType.SelectionChanged += FamilyTypeSelectionChanged;
            return familyType;
        }

        /// <summary>
        /// OnLoaded does not await this method; its outcome reaches the UI only through
        /// HasDownloaded, Progress and the message dialog.
        /// </summary>
        private async void Download()
        {
            var path = string.Empty;
            // Content with a source id or an id goes through the overload that returns the saved
            // path; otherwise the file is written under Content.Name in a new GUID-named temp
            // folder, and that path is used on success.
            if (Content.ContentSourceId != null || Content.Id != null)
            {
                var result = await RfaService.DownloadFamily(Content, this, null, TriggerRegion, "Placing");
                if (result.Result == Result.Success) path = result.Data;
            }
            else
            {
                var filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), Content.Name);
                var result = await RfaService.DownloadFamily(Content, filePath, this, null, TriggerRegion, "Placing");
                if (result.Result == Result.Success) path = filePath;
            }
            // An empty path means the chosen overload did not succeed; the state resets to 0 and a
            // message dialog is shown through TryInvoke.
            if (string.IsNullOrWhiteSpace(path))
            {
                HasDownloaded = false;
                Progress = 0;
                TryInvoke(() => ViewService.ShowMessageDialog(new MessageDialogData("下载失败", "数据异常导致无法下载，请稍后重试")));
            }
            else
            {
                // Storing the path on Content lets a later OnLoaded with the same Content skip the
                // download.
                Content.ContentLocalPath = path;
                HasDownloaded = true;
                Progress = 1;
            }
        }

        private void FamilyTypeSelectionChanged(object sender, EventArgs e)
        {
            // Only a facade that becomes selected updates the name; deselection events are
            // ignored, so SelectedFamilyTypeName keeps the last selected type.
            var model = sender as FamilyTypeFacade;
            if (model == null) return;
            if (model.IsSelected)
            {
                SelectedFamilyTypeName = model.Name;
            }
        }

        private void RefreshDisplayFamilyTypes()
        {
            // Types are usable unless the array is null, empty or a single blank entry; for
            // example [""] falls back to one facade named after FamilyName.
            if (FamilyTypes != null && FamilyTypes.Any() && !(FamilyTypes?.Length == 1 && string.IsNullOrWhiteSpace(FamilyTypes?.FirstOrDefault())))
                DisplayFamilyTypes = FamilyTypes?.Select(CreateFamilyType).ToArray();
            else
            {
                var familyType = CreateFamilyType(FamilyName);
                DisplayFamilyTypes = new[] {familyType};
            }
            var selectedOne = DisplayFamilyTypes?.FirstOrDefault();
            if (selectedOne != null)
            {
                // Defaults the selection to the first entry.
                selectedOne.IsSelected = true;
            }
        }

        /// <summary>
        /// Below 1 the text is the percentage rounded to two decimals (0.1234 shows "12.34%"); at 1
        /// or above the completion text is shown.
        /// </summary>
        private void RefreshProgressText() =>
            ProgressText = Progress < 1 ? $"{Math.Round(Progress*100, 2)}%" : "下载完成";
    }
}
