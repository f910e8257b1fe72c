/*
 * Lists the available scenes, one SceneContentModuleViewModel each, loaded from the scene service.
 * Refresh reloads the list only when no scene in it is activated; otherwise it refreshes that
 * scene alone. A double click navigates to the pool's name joined with the scene's name. Loads
 * mutate one collection in place, so the count and empty flags are raised by hand after each load.
 */
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.Core.Interfaces;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.UI.ViewModels.Scene
{
    [TargetView(typeof(Views.Scene.ScenePoolView))]
    class ScenePoolViewModel : BaseViewModel
    {
        #region 构造函数
        public ScenePoolViewModel()
        {
            
        }
        #endregion 构造函数
        #region Fields

        bool _isActivated = false;

        ICommand _mouseDoubleClickCommand;

        ISceneService _sceneService;

        IViewService _viewService;

        #endregion Fields

        #region Properties

        public bool IsActivated
        {
            get { return _isActivated; }
            set
            {
                if (_isActivated == value) return;

                _isActivated = value;
                OnPropertyChanged(nameof(IsActivated));
            }
        }

        public bool IsEmpty => !(Scenes?.Any() ?? false);

        public ICommand MouseDoubleClickCommand => _mouseDoubleClickCommand ?? (_mouseDoubleClickCommand = new DelegateCommand(parameter =>
        {
            // Builds the path as pool name, slash, scene name, e.g. "scene/" followed by the
            // scene's Name. Any other parameter type is ignored.
            if (parameter is SceneContentModuleViewModel viewModel) ViewService.ShowPath(Name + "/" + viewModel.Name);
        }));

        public override void OnInitialized()
        {
            // Re-raises IsAnythingLoading whenever the shared loading service changes state.
            LoadingService.Service.LoadingStatusChanged += (o, e) => { OnPropertyChanged(nameof(IsAnythingLoading)); };
        }

        public ObservableCollection<SceneContentModuleViewModel> Scenes
        {
            get { return _scenes; }
            set
            {
                _scenes = value;
                OnPropertyChanged(nameof(Scenes));
                OnPropertyChanged(nameof(ScenesCount));
                OnPropertyChanged(nameof(IsEmpty));
            }
        }

        public int ScenesCount => Scenes?.Count ?? 0;

        public ISceneService SceneService => _sceneService ?? (_sceneService = Container.GetService<ISceneService>());

        public IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        #endregion Properties

        #region Methods

        public override async void Refresh()
        {
            // A scene shown by its path ("scene/<name>") is refreshed instead of the list, which would
            // replace it (as LocalCarrierViewModel refreshes its activated project).
            var currentScene = Scenes?.FirstOrDefault(scene => scene.IsActivated);
            // Only the first activated scene is refreshed.
            if (currentScene != null)
            {
                currentScene.Refresh();
                return;
            }

            await LoadScenes();

            // LoadScenes changes the collection instead of calling the Scenes setter, so these
            // derived values are raised here.
            OnPropertyChanged(nameof(ScenesCount));
            OnPropertyChanged(nameof(IsEmpty));
        }

        #endregion Methods

        #region 加载场景
        public bool IsAnythingLoading => LoadingService.Service.Loading;

        /// <summary>
        /// Created once and reused. Loads clear and refill it rather than replacing it.
        /// </summary>
        ObservableCollection<SceneContentModuleViewModel> _scenes = new ObservableCollection<SceneContentModuleViewModel>();

        public override string Name { get; } = "scene";

        public bool IsLoadingScenes { get; set; }

        private async Task LoadScenes()
        {
            // A call made while a load is running returns at once.
            if (IsLoadingScenes) return;
            IsLoadingScenes = true;

            IsLoading = true;

            try
            {
                var result = await SceneService.GetScenes();
                // On failure the existing list is kept unchanged.
                if (result.Result != Result.Success) return;
                // The list is cleared only after a successful result. Each new scene view model
                // starts its own partition lookup when it is constructed.
                Scenes.Clear();

                result.Data.Select(sceneModel => new SceneContentModuleViewModel(sceneModel)).ToList()
                    .ForEach(sceneViewModel => Scenes.Add(sceneViewModel));

            }
            catch (Exception ex)
            {
                Error(ex);
            }
            finally
            {
                IsLoading = false;
                // Cleared on every exit, so a later Refresh can load again.
                IsLoadingScenes = false;
            }
        }
        #endregion 加载场景
    }
}
