using System;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Tools.Basic
{
    /// <summary>
    /// Writes an EntityId as its bare value: numbers and text as they are, any other value as its
    /// text form, which reads back as an equal id.
    /// </summary>
    public class EntityIdJsonConverter : JsonConverter<EntityId>
    {
        public override void WriteJson(JsonWriter writer, EntityId value, JsonSerializer serializer)
        {
            if (value?.Value == null)
            {
                writer.WriteNull();
            }
            else if (value.Value is string || value.Value.GetType().IsPrimitive)
            {
                writer.WriteValue(value.Value);
            }
            else
            {
                writer.WriteValue(value.ToString());
            }
        }

        public override EntityId ReadJson(JsonReader reader, Type objectType, EntityId existingValue,
            bool hasExistingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? null : new EntityId(reader.Value);
        }
    }
}
