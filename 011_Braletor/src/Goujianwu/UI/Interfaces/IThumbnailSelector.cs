/*
 * Picks a thumbnail ImageSource for an arbitrary item object.
 */
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IThumbnailSelector
    {
        #region Methods

        ImageSource Select(object item);

        #endregion
    }
}
