using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// An operation offered on a bar, a menu or a list: its name and caption, the command it runs, its
    /// sub-operations, and how it looks (size, icons and brushes by state, border thickness).
    /// </summary>
    public class OperationEntity : ObservableObject
    {
        private CommandEntity _command;
        private OperationEntity[] _subItems;

        public string Name { get; set; }

        public string Header { get; set; }

        public string Description { get; set; }

        public CommandEntity Command
        {
            get => _command;
            set
            {
                _command = value;
                OnPropertyChanged();
            }
        }

        public OperationEntity[] SubItems
        {
            get => _subItems;
            set
            {
                _subItems = value;
                OnPropertyChanged();
            }
        }

        public double? Height { get; set; } = double.NaN;

        public double? Width { get; set; } = double.NaN;

        public Thickness BorderThickness { get; set; }

        public IUIState<ImageSource> Icons { get; set; }

        public IUIState<Brush> Backgrounds { get; set; }

        public IUIState<Brush> Foregrounds { get; set; }

        public IUIState<Brush> BorderBrushes { get; set; }
    }
}
