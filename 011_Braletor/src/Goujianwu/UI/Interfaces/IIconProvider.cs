/*
 * Supplies the image for the active, disabled and normal states, each chosen from a caller-given
 * parameter.
 */
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IIconProvider
    {
        ImageSource GetIconActive(object parameter);

        ImageSource GetIconDisabled(object parameter);

        ImageSource GetIconNormal(object parameter);
    }
}
