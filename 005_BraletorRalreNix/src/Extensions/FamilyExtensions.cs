/*
 * Stamps a Revit family with a last-use time through WriteData on GoujianwuFamilyEntity, and
 * returns the same family so calls can chain.
 */
using System;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.RalreNix.Schemas;

namespace Braletor.RalreNix.Extensions
{
    internal static class FamilyExtensions
    {
        internal static Family WriteTimeStamp(this Family family, bool withTransaction = true, string timeStamp = null)
        {
            // A null family is returned unchanged and nothing is written.
            if (family != null)
            {
                if (string.IsNullOrWhiteSpace(timeStamp))
                {
                    // The default is seconds since Constants.StartTime in invariant format; for
                    // example, 90.5 seconds becomes "90.5" in any locale.
                    timeStamp = (DateTime.Now - Constants.StartTime).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                family.WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.LastUseTimeFieldName, timeStamp, withTransaction);
            }
            return family;
        }
    }
}
