/*
 * A daemon with an Initialize call and a matching Destroy call.
 */
namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IGcmDaemon
	{
		void Initialize();

		void Destroy();
	}
}
