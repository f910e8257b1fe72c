/*
 * Abstract base for requests that act on many RFA files at once. The nullable file id list is the
 * body, and subclasses add the route and any extra values.
 */
using System.Collections.Generic;
using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    abstract class RfaFileBatchRequestData : AuthenticationRequestData
    {
        protected RfaFileBatchRequestData() { }
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        internal List<long?> RfaFileIds { get; set; }
    }
}
