/*
 * Request data kinds, valued 0 for Query through 4 for Path.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Request.Common
{
    public enum RequestDataType
    {
        Query,
        Body,
        Header,
        Cache,
        Path
    }
}
