/*
 * Keeps a selection flag that raises its change notifications only on a real change and refuses to
 * become selected while CanSelect is false.
 */
using System;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// A bindable object that can be selected. Changing IsSelected runs OnSelectionChanged and raises
    /// SelectionChanged; CanSelect false keeps it from being selected.
    /// </summary>
    public abstract class SelectableObject : ObservableObject, ISelectable
    {
        private bool _canSelect = true;
        private bool _isSelected;

        public event EventHandler SelectionChanged;

        public bool CanSelect
        {
            get => _canSelect;
            set
            {
                // Turning CanSelect off leaves a current selection as it is; it only blocks later
                // selecting.
                _canSelect = value;
                OnPropertyChanged();
            }
        }

        public bool IsNotSelected => !IsSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Deselecting is always allowed; only selecting checks CanSelect.
                if (_isSelected == value || (value && !CanSelect))
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged();
                // IsNotSelected has no field of its own, so its change is raised here.
                OnPropertyChanged(nameof(IsNotSelected));
                OnSelectionChanged();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSelectionChanged()
        {
        }
    }
}
