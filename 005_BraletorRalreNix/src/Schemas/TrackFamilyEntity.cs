/*
 * Declares an extensible-storage schema with a fixed GUID and public read and write access. It
 * stores family tracking data as a single string field. FamilyTrackInfoFieldName gives the field
 * name as a literal that matches the property, for callers that write the field by name.
 */
using Autodesk.Revit.DB.ExtensibleStorage;
using Braletor.Goujianwu.Revit.Attributes;
using System;

namespace Braletor.RalreNix.Schemas
{
    /// <summary>
    /// 追踪族结构
    /// </summary>
    [GoujianwuSchema(
    "5AFDCF96-9E9E-4E05-99AB-BC3C7C657F65",
    ReadAccessLevel = AccessLevel.Public,
    WriteAccessLevel = AccessLevel.Public,
    VenderId = null,
    Name = "TrackFamilyEntity"
    )]
    public class TrackFamilyEntity
    {
        /// <summary>
        /// 追踪族信息
        /// </summary>
        [GoujianwuEntity(
        FieldName = nameof(FamilyTrackInfos),
        DataType = typeof(String)
        )]
        public String FamilyTrackInfos { get; set; }

        /// <summary>
        /// 字段名：FamilyTrackInfos
        /// </summary>
        internal static String FamilyTrackInfoFieldName { get; } = "FamilyTrackInfos";

        public TrackFamilyEntity()
        {
            return;
        }
    }
}
