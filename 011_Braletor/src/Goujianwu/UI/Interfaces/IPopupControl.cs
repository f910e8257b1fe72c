/*
 * Callbacks a popup control receives for its loading, loaded and failed states.
 */
namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IPopupControl
    {
        void Failed();
        void Loaded();
        void Loading();
    }
}
