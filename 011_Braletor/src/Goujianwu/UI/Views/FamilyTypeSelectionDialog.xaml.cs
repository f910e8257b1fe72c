using System.Windows.Input;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.ViewModels;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// The family type picker: FamilyTypeSelectionViewModel serves it. It is given a family name and its
    /// types, or a content whose family is downloaded first; confirming is possible once the family file is
    /// local, and SelectedFamilyType holds the type picked.
    /// </summary>
    public partial class FamilyTypeSelectionDialog : ModalWindow, IView
    {
        private readonly FamilyTypeSelectionViewModel _viewModel;
        private ICommand _confirmCommand;

        public FamilyTypeSelectionDialog()
        {
            InitializeComponent();
            DataContext = _viewModel = new FamilyTypeSelectionViewModel(this);
        }

        public override ICommand ConfirmCommand =>
            _confirmCommand ?? (_confirmCommand = new DelegateCommand(parameter => base.ConfirmCommand.Execute(parameter),
                parameter => _viewModel.HasDownloaded));

        public IDetailedContent DetailedContent
        {
            get => _viewModel.Content;
            set => _viewModel.Content = value;
        }

        public string FamilyName
        {
            get => _viewModel.FamilyName;
            set => _viewModel.FamilyName = value;
        }

        public string[] FamilyTypes
        {
            get => _viewModel.FamilyTypes;
            set => _viewModel.FamilyTypes = value;
        }

        public string SelectedFamilyType { get; set; }

        public string TriggerRegion
        {
            get => _viewModel.TriggerRegion;
            set => _viewModel.TriggerRegion = value;
        }
    }
}
