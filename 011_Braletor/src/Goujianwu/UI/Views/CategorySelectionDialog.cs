namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// The dialog to pick a category in; CategorySelectionViewModel serves it. No file gives it a layout yet.
    /// </summary>
    public partial class CategorySelectionDialog : ModalWindow, IView
    {
    }
}
