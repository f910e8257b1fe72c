using System;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Braletor.Goujianwu.Revit.Attributes
{
    /// <summary>
    /// Marks a class as the description of an extensible storage schema with the given GUID.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GoujianwuSchemaAttribute : Attribute
    {
        public GoujianwuSchemaAttribute(string schemaId)
        {
            SchemaId = schemaId;
        }

        public string SchemaId { get; }

        public AccessLevel ReadAccessLevel { get; set; }

        public AccessLevel WriteAccessLevel { get; set; }

        public string VenderId { get; set; }

        public string Name { get; set; }
    }
}
