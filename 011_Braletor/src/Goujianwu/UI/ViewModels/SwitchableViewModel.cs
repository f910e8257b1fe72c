/*
 * Holds a list of models with one of them active by index, so a view can keep separate state for
 * each tab and swap between them. SwitchModel brackets the index change with the OnModelSwitching
 * and OnModelSwitched hooks. Mutations go through MutateModel or MutateModelAsync, which do
 * nothing without an active model and hold CanSwitch false while they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModels
{
    public abstract class SwitchableViewModel<TModel> : BaseViewModel where TModel : class
    {
        private bool _canSwitch = true;

        private int _index;

        private List<TModel> Models { get; } = new List<TModel>();

        public int ModelIndex
        {
            get { return _index; }
            // Announces "Model" because Model is derived from the index.
            private set
            {
                _index = value;
                OnPropertyChanged("Model");
            }
        }

        protected bool CanSwitch
        {
            get { return _canSwitch; }
            set
            {
                _canSwitch = value;
                OnPropertyChanged("CanSwitch");
            }
        }

        protected TModel Model
        {
            // An index at or past the end yields null, for example index 0 while no models are
            // added.
            get { return ModelIndex >= ModelCount ? null : Models[ModelIndex]; }
        }

        protected int ModelCount
        {
            get { return Models.Count; }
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
            if (Model == null) return;
            CanSwitch = false;
            modifier?.Invoke();
            CanSwitch = true;
        }

        protected Task MutateModelAsync(Action action)
        {
            CanSwitch = false;
            // CanSwitch turns false at once, and the action runs on a task. The continuation
            // restores CanSwitch and then rethrows any exception from the action, so the returned
            // task faults.
            return Task.Factory.StartNew(() =>
            {
                if (Model == null) return;
                action?.Invoke();
            }).ContinueWith(t => { CanSwitch = true; t.GetAwaiter().GetResult(); });
        }

        protected virtual void OnModelSwitched()
        {
        }

        protected virtual void OnModelSwitching()
        {
        }

        protected void RemoveModel(TModel model)
        {
            Models.Remove(model);
        }

        /// <summary>
        /// The index is not range-checked. The switching hook sees the old model and the switched
        /// hook sees the new one.
        /// </summary>
        public void SwitchModel(int index)
        {
            OnModelSwitching();
            ModelIndex = index;
            OnModelSwitched();
        }
    }
}
