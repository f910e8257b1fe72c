/*
 * Progress sink: ReportProgress receives a double value along with an object of user data.
 */
namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IProgress
	{
		void ReportProgress(double progress, object userData);
	}
}
