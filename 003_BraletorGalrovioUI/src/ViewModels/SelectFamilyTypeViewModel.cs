/*
 * Backs the family type dialog by wrapping each type name in a selectable item and tracking which
 * one is selected. Setting FamilyTypes rebuilds the items and selects the first one. Each item's
 * SelectionChanged handler copies its name into SelectedFamilyTypeName. FamilyName must be set
 * before FamilyTypes, because a single blank type is shown under the family name read during the
 * rebuild.
 */
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.ViewModels;
using System;
using System.Linq;

namespace Braletor.Galrovio.UI.ViewModels
{
    public class FamilyTypeViewModel
        : SelectableObject
    {
        public FamilyTypeViewModel(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class SelectFamilyTypeViewModel
        : BaseViewModel
    {
        private FamilyTypeViewModel[] _displayFamilyTypes;
        private string _familyName;
        private string[] _familyTypes;
        private string _selectedFamilyTypeName;
        private string _title;

        public override string Name { get; } = "FamilyTypeSelection";

        public SelectFamilyTypeViewModel(IView view)
        {
            View = view;
        }

        public FamilyTypeViewModel[] DisplayFamilyTypes
        {
            get => _displayFamilyTypes;
            set
            {
                _displayFamilyTypes = value;
                OnPropertyChanged(nameof(DisplayFamilyTypes));
            }
        }

        public string FamilyName
        {
            get => _familyName;
            set
            {
                // Strips a trailing ".rfa" in any letter case, e.g. "Door.RFA" becomes "Door".
                // Null is stored as null.
                _familyName = value?.ToLower().EndsWith(".rfa") == true
                    ? value.Substring(0, value.Length - 4) 
                    : value;
                // Keeps the window title in step with the name; setting Title raises its own
                // change notification.
                Title = "选择族类型 - " + _familyName;
                OnPropertyChanged(nameof(FamilyName));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string[] FamilyTypes
        {
            get => _familyTypes;
            set
            {
                _familyTypes = value;
                RefreshDisplayFamilyTypes();
                OnPropertyChanged(nameof(FamilyTypes));
            }
        }

        public string SelectedFamilyTypeName
        {
            get => _selectedFamilyTypeName;
            set
            {
                _selectedFamilyTypeName = value;
                OnPropertyChanged(nameof(SelectedFamilyTypeName));
            }
        }

        private FamilyTypeViewModel CreateFamilyType(string name)
        {
            var item = new FamilyTypeViewModel(name);
            item.SelectionChanged += FamilyTypeSelectionChanged;
            return item;
        }

        /// <summary>
        /// Only an item becoming selected updates the name, so a deselection leaves the previous
        /// name in place.
        /// </summary>
        private void FamilyTypeSelectionChanged(object sender, EventArgs e)
        {
            if (sender is not FamilyTypeViewModel familyType)
            {
                return;
            }
            if (familyType.IsSelected)
            {
                SelectedFamilyTypeName = familyType.Name;
            }
        }

        private void RefreshDisplayFamilyTypes()
        {
            // For FamilyTypes = [""] (or one whitespace entry), one item named after FamilyName is
            // shown, and that name is what gets reported as the selection.
            if (FamilyTypes?.Length == 1 && string.IsNullOrWhiteSpace(FamilyTypes?.FirstOrDefault()))
            {
                var nullTypeItem = CreateFamilyType(FamilyName);
                DisplayFamilyTypes = new[] { nullTypeItem };
            }
            else
            {
                // A null FamilyTypes gives null items, and an empty array gives no items and no
                // default selection.
                DisplayFamilyTypes = FamilyTypes?.Select(CreateFamilyType).ToArray();
            }
            var defaultSelection = DisplayFamilyTypes?.FirstOrDefault();
            if (defaultSelection != null)
            {
                // Selects the first item as the default. Its name reaches SelectedFamilyTypeName
                // through the handler attached in CreateFamilyType when SelectableObject raises
                // SelectionChanged.
                defaultSelection.IsSelected = true;
            }
        }
    }
}
