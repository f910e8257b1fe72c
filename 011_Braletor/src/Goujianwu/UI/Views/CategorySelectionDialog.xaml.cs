namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// The dialog to pick a category in; CategorySelectionViewModel serves it.
    /// </summary>
    public partial class CategorySelectionDialog : ModalWindow, IView
    {
        public CategorySelectionDialog()
        {
            InitializeComponent();
        }
    }
}
