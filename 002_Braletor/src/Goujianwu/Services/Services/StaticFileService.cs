/*
 * Turns a relative path into a full address on Constants.StaticHost.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Common;

namespace Braletor.Goujianwu.Services.Services
{
    internal class StaticFileService : IStaticFileService
    {
        public string GetStaticFile(string path)
        {
            // Both "a.png" and "/a.png" give StaticHost + "/a.png". A null path gives StaticHost +
            // "/".
            return path?.StartsWith("/") == true ? (Constants.StaticHost + path) : (Constants.StaticHost + "/" + path);
        }
    }
}
