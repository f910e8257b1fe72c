using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Application
{
    /// <summary>
    /// Asks for the latest add-in version against the installed one.
    /// </summary>
    [RequestData("/plugins/latest", "GET")]
    internal class LatestPluginRequestData : BaseRequestData
    {
        [RequestDataProperty(Alias = "current_version")]
        public string CurrentVersion { get; set; }
    }
}
