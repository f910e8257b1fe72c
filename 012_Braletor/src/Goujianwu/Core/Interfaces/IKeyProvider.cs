/*
 * Supplies one key of type TKey; the interface is covariant and has no comparability constraint.
 */
namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IKeyProvider<out TKey>
	{
		TKey ProvideKey();
	}
}
