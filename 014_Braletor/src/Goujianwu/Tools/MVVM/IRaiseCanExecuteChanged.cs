/*
 * Declares a single method for raising a can-execute-changed notification on demand.
 */
namespace Braletor.Goujianwu.Tools.MVVM
{
    public interface IRaiseCanExecuteChanged
    {
        void RaiseCanExecuteChanged();
    }
}
