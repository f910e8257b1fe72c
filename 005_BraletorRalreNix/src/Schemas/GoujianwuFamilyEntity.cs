/*
 * Declares a stored schema, identified by the attribute's GUID, whose three properties map by
 * attribute onto named fields; the static name properties let other code refer to those fields
 * without repeating literal strings.
 */
using Braletor.Goujianwu.Revit.Attributes;

namespace Braletor.RalreNix.Schemas
{
    [GoujianwuSchemaAttribute("52B66E42-9B41-4983-B5AA-DF90B6CD7AC7")]
    public class GoujianwuFamilyEntity
    {
        /// <summary>
        /// Each value equals the FieldName given in the matching property's attribute below.
        /// </summary>
        internal static string LastUseTimeFieldName { get; } = "LastUseTime";
        internal static string RfaIdFieldName { get; } = "RfaId";
        internal static string UserIdFieldName { get; } = "UserId";

        [GoujianwuEntityAttribute(FieldName = "LastUseTime", DataType = typeof(string))]
        public string LastUseTime { get; set; }

        [GoujianwuEntityAttribute(FieldName = "RfaId", DataType = typeof(string))]
        public string RfaId { get; set; }

        [GoujianwuEntityAttribute(FieldName = "UserId", DataType = typeof(string))]
        public int UserId { get; set; }
    }
}
