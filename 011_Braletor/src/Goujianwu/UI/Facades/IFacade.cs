/*
 * Exposes a wrapped model read-only; covariant in its class type.
 */
namespace Braletor.Goujianwu.UI.Facades
{
	public interface IFacade<out T> where T : class
	{
		T Model { get; }
	}
}
