/*
 * Exposes a wrapped reference-type Model; covariance lets a facade of a derived model stand in for
 * one of its base.
 */
namespace Braletor.JalneBex.Goujianwu.UI.Facades
{
    public interface IFacade<out T> where T:class
    {
        T Model { get; }
    }
}
