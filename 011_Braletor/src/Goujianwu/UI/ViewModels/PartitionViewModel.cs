/*
 * Supplies a view model whose display name is always "Partition".
 */
namespace Braletor.Goujianwu.UI.ViewModels
{
    class PartitionViewModel : BaseViewModel
    {
        public override string Name
        {
            get { return "Partition"; }
        }
    }
}
