using System.Windows.Media;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// An icon in its normal, active and disabled states.
    /// </summary>
    public class IconState : IUIState<ImageSource>
    {
        public IconState()
        {
        }

        public IconState(ImageSource normal)
        {
            Normal = normal;
        }

        public ImageSource Normal { get; set; }

        public ImageSource Active { get; set; }

        public ImageSource Disabled { get; set; }
    }
}
