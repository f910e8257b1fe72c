/*
 * Implements JsonSerializer on top of Newtonsoft.Json, applying one fixed settings object, built
 * from the given contract resolver, to every serialize and deserialize call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Braletor.Goujianwu.Tools.Serialization.Internal
{
    public sealed class NewtonsoftJsonSerializer : JsonSerializer
    {
        public NewtonsoftJsonSerializer(IContractResolver contractResolver)
        {
            // Only the contract resolver is set; every other setting keeps Newtonsoft's defaults.
            Settings = new JsonSerializerSettings { ContractResolver = contractResolver };
        }

        private JsonSerializerSettings Settings { get; }

        public override T Deserialize<T>(string @string) => JsonConvert.DeserializeObject<T>(@string, Settings);

        public override string Serialize(object obj) => JsonConvert.SerializeObject(obj, Settings);
    }
}
