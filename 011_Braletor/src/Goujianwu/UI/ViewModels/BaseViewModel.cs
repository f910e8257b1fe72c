using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;

namespace Braletor.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// Base of the UI's view models: bindable, bound to its view, with the lifecycle hooks the view raises
    /// (initialized, loaded, unloaded) and access to the view's dispatcher.
    /// </summary>
    public abstract class BaseViewModel : ObservableObject, IViewModel, IRefreshable
    {
        private bool _isLoading;

        public string Id { get; } = Guid.NewGuid().ToString();

        /// <summary>
        /// True while the view model loads data (see RunWithLoading); changes are reported to LoadingService.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading != value)
                {
                    LoadingService.Service.Report(value);
                }
                _isLoading = value;
                OnPropertyChanged();
            }
        }

        public virtual string Name => GetType().Name;

        public IView View { get; set; }

        public object GetProperty(string propertyName)
        {
            return GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(this);
        }

        public void SetProperty(string propertyName, object value)
        {
            GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(this, value);
        }

        public virtual void OnInitialized()
        {
        }

        public virtual void OnLoaded()
        {
        }

        public virtual void OnUnloaded()
        {
        }

        /// <summary>
        /// Redraws the view; view models that load data override it or Refresh(bool).
        /// </summary>
        public virtual void Refresh()
        {
            TryInvoke(() => (View as UIElement)?.InvalidateVisual());
        }

        public virtual void Refresh(bool force = true)
        {
            Refresh();
        }

        public virtual void RefreshToFirstPage()
        {
            Refresh();
        }

        /// <summary>
        /// Runs the loading work with IsLoading set, cleared again when it ends or fails.
        /// </summary>
        public async Task RunWithLoading(Func<Task> loading)
        {
            IsLoading = true;
            try
            {
                await loading();
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Runs the action on the view's dispatcher; without a view, on the calling thread.
        /// </summary>
        public void TryInvoke(Action action)
        {
            var dispatcher = View?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Tells the given commands (all of this view model's commands when none is given) to re-query
        /// CanExecute.
        /// </summary>
        protected void RaiseCanExecuteChanged(params ICommand[] commands)
        {
            if (commands == null || commands.Length == 0)
            {
                commands = GetType()
                    .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                    .Select(p => p.GetValue(this) as ICommand)
                    .ToArray();
            }

            TryInvoke(() =>
            {
                foreach (var command in commands.OfType<IRaiseCanExecuteChanged>())
                {
                    command.RaiseCanExecuteChanged();
                }
            });
        }
    }
}
