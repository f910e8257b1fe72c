/*
 * Plugs JsonHelper into RestSharp's serializer slot so request bodies use it. ContentType defaults
 * to application/json; the other properties are only stored.
 */
using Braletor.JalneBex.Goujianwu.Tools.Text;
using RestSharp.Serializers;

namespace Braletor.JalneBex.Goujianwu.Services.Common
{
    internal class GoujianwuJsonSerializer : ISerializer
    {
        public string Serialize(object obj)
        {
            return JsonHelper.Helper.Serialize(obj);
        }

        public string RootElement { get; set; }
        public string Namespace { get; set; }
        public string DateFormat { get; set; }
        public string ContentType { get; set; } = "application/json";
    }
}
