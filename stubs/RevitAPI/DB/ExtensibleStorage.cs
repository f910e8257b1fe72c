// Stand-in for the Revit API: extensible storage schemas and the entities elements keep under them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public,
        Vendor,
    }

    /// <summary>Schemas are kept for the whole process, as Revit keeps them for the session.</summary>
    public class Schema
    {
        private static readonly ConcurrentDictionary<Guid, Schema> Schemas = new ConcurrentDictionary<Guid, Schema>();
        private readonly Dictionary<string, Field> fields = new Dictionary<string, Field>();

        private Schema(Guid guid, string schemaName, IEnumerable<Field> schemaFields)
        {
            GUID = guid;
            SchemaName = schemaName;
            foreach (var field in schemaFields) fields[field.FieldName] = field;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }

        public static Schema Lookup(Guid guid) => Schemas.TryGetValue(guid, out var schema) ? schema : null;

        public Field GetField(string fieldName) => fields.TryGetValue(fieldName, out var field) ? field : null;

        internal static Schema Register(Guid guid, string schemaName, IEnumerable<Field> schemaFields) =>
            Schemas.GetOrAdd(guid, g => new Schema(g, schemaName, schemaFields));
    }

    public class SchemaBuilder
    {
        private readonly Guid guid;
        private readonly List<Field> fields = new List<Field>();
        private string schemaName;

        public SchemaBuilder(Guid guid)
        {
            this.guid = guid;
        }

        public AccessLevel ReadAccessLevel { get; private set; }
        public AccessLevel WriteAccessLevel { get; private set; }
        public string VendorId { get; private set; }

        public void SetReadAccessLevel(AccessLevel accessLevel) => ReadAccessLevel = accessLevel;
        public void SetWriteAccessLevel(AccessLevel accessLevel) => WriteAccessLevel = accessLevel;
        public void SetVendorId(string vendorId) => VendorId = vendorId;
        public void SetSchemaName(string name) => schemaName = name;

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            fields.Add(new Field(fieldName, fieldType));
            return new FieldBuilder();
        }

        public Schema Finish() => Schema.Register(guid, schemaName, fields);
    }

    public class FieldBuilder
    {
        internal FieldBuilder()
        {
        }
    }

    public class Field
    {
        internal Field(string fieldName, Type valueType)
        {
            FieldName = fieldName;
            ValueType = valueType;
        }

        public string FieldName { get; }
        public Type ValueType { get; }
    }

    /// <summary>Field values under one schema; an entity made without a schema is not valid.</summary>
    public class Entity
    {
        private readonly Dictionary<string, object> values;

        internal Entity()
        {
            values = new Dictionary<string, object>();
        }

        public Entity(Schema schema) : this()
        {
            Schema = schema;
        }

        private Entity(Schema schema, Dictionary<string, object> values)
        {
            Schema = schema;
            this.values = values;
        }

        public Schema Schema { get; }

        public bool IsValid() => Schema != null;
        public T Get<T>(Field field) => values.TryGetValue(field.FieldName, out var value) && value is T t ? t : default(T);
        /// <summary>
        /// Any value is stored under the field's name with no check against the field's value type,
        /// where Revit throws on a mismatch.
        /// </summary>
        public void Set<T>(Field field, T value) => values[field.FieldName] = value;

        internal Entity Copy() => new Entity(Schema, new Dictionary<string, object>(values));
    }
}
