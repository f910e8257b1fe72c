/*
 * Describes a POST to the tracks path whose body is a track entity fixed when the object is built.
 */
namespace Braletor.Goujianwu.Services.Requests.Analyze
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Entities;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Track Request Data
    /// </summary>
    [RequestData("/tracks", RequestMethod.HttpPost)]
    internal class TrackRequestData : AnalyzeRequestData
    {
        /// <summary>
        /// The entity is stored as given, with no null check.
        /// </summary>
        public TrackRequestData(RequestTrackEntity requestTrack)
        {
            RequestTrack = requestTrack;
        }

        /// <summary>
        /// Get-only, so the body cannot be replaced once the request is built.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public RequestTrackEntity RequestTrack { get; }
    }
}
