using System.Windows.Media;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// An icon in its states: the normal icon given at construction, an active icon set by the owner.
    /// </summary>
    public class IconState : IUIState<ImageSource>
    {
        public IconState(ImageSource normal)
        {
            Normal = normal;
        }

        public ImageSource Normal { get; }

        public ImageSource Active { get; set; }

        public ImageSource Disabled { get; }
    }
}
