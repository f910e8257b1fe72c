using System;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Tools.Basic
{
    /// <summary>
    /// Identifier of an entity whatever its underlying form (number, text, element id, tuple).
    /// Two ids are equal when their text forms are equal, so 5, 5L and "5" name the same entity.
    /// </summary>
    [JsonConverter(typeof(EntityIdJsonConverter))]
    public class EntityId : IEquatable<EntityId>
    {
        public EntityId(object value)
        {
            Value = value;
        }

        public static EntityId InvalidEntityId { get; } = new EntityId(null);

        /// <summary>
        /// An id is valid when it has a value whose text form is not empty.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(Value?.ToString());

        public object Value { get; }

        public string AsString() => ToString();

        public bool Equals(EntityId other)
        {
            if (other is null)
            {
                return false;
            }

            if (Value == null || other.Value == null)
            {
                return Value == null && other.Value == null;
            }

            return string.Equals(ToString(), other.ToString(), StringComparison.Ordinal);
        }

        public override bool Equals(object obj) => Equals(obj as EntityId);

        public override int GetHashCode() => ToString().GetHashCode();

        public override string ToString() => Value?.ToString() ?? string.Empty;

        public static bool operator ==(EntityId left, EntityId right) => left?.Equals(right) ?? right is null;

        public static bool operator !=(EntityId left, EntityId right) => !(left == right);
    }

    /// <summary>
    /// Number forms of an id; a null id gives null, as a missing id does.
    /// </summary>
    public static class EntityIdExtensions
    {
        public static int? AsInt32(this EntityId id)
        {
            if (id?.Value is int number)
            {
                return number;
            }

            return int.TryParse(id?.ToString(), out var parsed) ? parsed : (int?)null;
        }

        public static long? AsInt64(this EntityId id)
        {
            if (id?.Value is long number)
            {
                return number;
            }

            return long.TryParse(id?.ToString(), out var parsed) ? parsed : (long?)null;
        }
    }
}
