using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class ResultWrapperExtensions
    {
        public static bool Ok(this ResultWrapper wrapper) => wrapper?.Result == Result.Success;
    }
}
