/*
 * Holds two bindable boolean flags, UseDash and UseLine; each setter stores the value and raises a
 * change notification under the property's own name, and the class has no other state.
 */
namespace Braletor.Goujianwu.UI.ViewModels
{
    public class DragRectangleViewModel : BaseViewModel
    {
        public override string Name { get; } = "DragRectangleViewModel";

        public DragRectangleViewModel()
        {
        }

        private bool _useDash;

        public bool UseDash
        {
            get => _useDash;
            set
            {
                _useDash = value;
                OnPropertyChanged(nameof(UseDash));
            }
        }

        private bool _useLine;
        public bool UseLine
        {
            get => _useLine;
            set
            {
                _useLine = value;
                OnPropertyChanged(nameof(UseLine));
            }
        }
    }
}
