/*
 * Contract that returns an image source for the given icon options.
 */
using System.Windows.Media;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface ICategoryIconProvider
    {
        ImageSource GetIcon(IconOptions options);
    }
}
