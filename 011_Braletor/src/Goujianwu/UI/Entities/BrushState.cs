using System.Windows.Media;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// A brush (background, foreground, border) in its normal, active and disabled states.
    /// </summary>
    public class BrushState : IUIState<Brush>
    {
        public BrushState()
        {
        }

        public BrushState(Brush normal)
        {
            Normal = normal;
        }

        public Brush Normal { get; set; }

        public Brush Active { get; set; }

        public Brush Disabled { get; set; }
    }
}
