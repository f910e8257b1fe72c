/*
 * Holds an ordered list of models and a current index for a view that shows one model at a time.
 * Subclasses fill the list, and SwitchModel moves the index between the OnModelSwitching and
 * OnModelSwitched hooks. CanSwitch is cleared while a change to the current model runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Braletor.JalneBex.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// Switchable view model is used to switch different models in view.
    /// E.g. switch different images to show in view
    /// </summary>
    /// <typeparam name="TModel">Model Type</typeparam>
    public abstract class SwitchableViewModel<TModel> : BaseViewModel
        where TModel: class
    {
        private List<TModel> Models { get; } = new List<TModel>();

        private int _index = 0;
        /// <summary>
        /// Model Index
        /// </summary>
        public int ModelIndex {
            get { return _index; }
            private set {
                _index = value;
                // Only Model is announced, because the current model is read through it.
                OnPropertyChanged("Model");
            }
        }

        private bool _canSwitch = true;

        /// <summary>
        /// Determine whether the model can be switched
        /// </summary>
        protected bool CanSwitch {
            get { return _canSwitch; }
            set {
                _canSwitch = value;
                OnPropertyChanged("CanSwitch");
            }
        }

        /// <summary>
        /// An index past the end yields null instead of throwing. Examples are index 0 on an empty
        /// list, or an index left over after ClearModel or RemoveModel.
        /// </summary>
        protected TModel Model => ModelIndex >= ModelCount ? default(TModel) : Models[ModelIndex];
        protected int ModelCount => Models.Count;

        public void SwitchModel(int index)
        {
            OnModelSwitching();
            // The index is set whether or not CanSwitch is true.
            ModelIndex = index;
            OnModelSwitched();
        }

        protected void AddModel(TModel model)
        {
            Models.Add(model);
        }

        protected void ClearModel()
        {
            Models.Clear();
        }

        protected TModel FindModel(Func<TModel, bool> selector)
        {
            return Models.FirstOrDefault(selector);
        }

        protected void MutateModel(Action modifier)
        {
            // Nothing runs when there is no current model, and CanSwitch stays unchanged.
            if (Model == null) return;
            CanSwitch = false;
            modifier?.Invoke();
            CanSwitch = true;
        }
        protected Task MutateModelAsync(Action action)
        {
            CanSwitch = false;
            // CanSwitch is cleared before the task starts. The continuation restores it whether
            // the action ran, was skipped or threw, and GetResult then rethrows any exception so
            // the returned task faults too.
            return Task.Factory.StartNew(() =>
            {
                if (Model == null) return;
                action?.Invoke();
            }).ContinueWith(t => { CanSwitch = true; t.GetAwaiter().GetResult(); });
        }
        protected virtual void OnModelSwitched() { }
        protected virtual void OnModelSwitching() { }
        protected void RemoveModel(TModel model)
        {
            Models.Remove(model);
        }
    }
}
