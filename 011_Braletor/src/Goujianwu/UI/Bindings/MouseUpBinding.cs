/*
 * Extends InputBinding with a MouseButton dependency property that markup can set or bind; the
 * class adds no other behaviour.
 */
using System.Windows;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.Bindings
{
    public class MouseUpBinding : InputBinding
    {
        #region Fields

        /// <summary>
        /// The default is MouseButton cast from -1, which matches no named button, and the change
        /// callback is empty.
        /// </summary>
        public static readonly DependencyProperty MouseButtonProperty =
            DependencyProperty.Register("MouseButton", typeof(MouseButton), typeof(MouseUpBinding),
                                        new PropertyMetadata((MouseButton) (-1), (o, e) => { }));

        #endregion

        #region Properties

        public MouseButton MouseButton
        {
            get { return (MouseButton) GetValue(MouseButtonProperty); }
            set { SetValue(MouseButtonProperty, value); }
        }

        #endregion
    }
}
