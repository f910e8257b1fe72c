using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Application
{
    /// <summary>
    /// Asks for the add-in's release notes (the release history).
    /// </summary>
    [RequestData("/plugins/release_notes", "GET")]
    internal class ReleaseNotesRequestData : BaseRequestData
    {
    }
}
