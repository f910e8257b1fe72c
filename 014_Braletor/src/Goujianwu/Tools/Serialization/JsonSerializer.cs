/*
 * Hands out one cached serializer per JsonSerializeType and creates it on the first request.
 * Default gets camelCase property names, and every other type keeps names exactly as declared.
 */
using System.Collections.Concurrent;
using Braletor.Goujianwu.Tools.Serialization.Internal;
using Newtonsoft.Json.Serialization;

namespace Braletor.Goujianwu.Tools.Serialization
{
    /// <summary>
    /// JSON serializer honouring [DataContract]/[DataMember] as well as Newtonsoft's own
    /// attributes. One shared instance per <see cref="JsonSerializeType"/>.
    /// </summary>
    public abstract class JsonSerializer : IDataSerialize
    {
        private static ConcurrentDictionary<JsonSerializeType, JsonSerializer> Serializers { get; } =
            new ConcurrentDictionary<JsonSerializeType, JsonSerializer>();

        public static JsonSerializer GetSerializer(JsonSerializeType type = JsonSerializeType.Default)
        {
            // Under contention GetOrAdd may run this factory more than once, but only one instance
            // is kept, and that instance is returned to every caller.
            return Serializers.GetOrAdd(type, t => new NewtonsoftJsonSerializer(t == JsonSerializeType.Default
                ? new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() }
                : new DefaultContractResolver()));
        }

        public abstract T Deserialize<T>(string @string);

        public abstract string Serialize(object obj);
    }
}
