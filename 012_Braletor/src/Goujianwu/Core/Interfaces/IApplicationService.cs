using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Business;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	/// <summary>
	/// Upgrade check and feedback submission, each result wrapped in ResultWrapper.
	/// </summary>
	public interface IApplicationService
	{
		Task<ResultWrapper<UpgradeEntity>> CheckUpgrade();

		Task<ResultWrapper> Feedback(FeedbackEntity feedback);

		/// <summary>
		/// The add-in's release notes, for the release history.
		/// </summary>
		Task<ResultWrapper<ReleaseNoteEntity[]>> GetReleaseNotes();
	}
}
