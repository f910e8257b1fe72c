/*
 * Describes one machine: its code, operating system, screen resolution, desktop version,
 * application info and the Revit add-ins found on it, with value-style equality.
 */
namespace Braletor.Goujianwu.Core.Entities.Authentication
{
    using System.Collections.Generic;
    using Goujianwu.Tools.Revit.RevitAddinDetector;

    public class MachineInformation
    {
        #region Properties

        public IEnumerable<Addin> Addins { get; set; }

        public string[] AppInfo { get; set; }

        public string DesktopVersion { get; set; }

        public string MachineCode { get; set; }

        public string Os { get; set; }

        public string Resolution { get; set; }

        #endregion

        #region Override methods

        public override bool Equals(object obj)
        {
            if (obj is MachineInformation other)
            {
                return Equals(other);
            }

            return false;
        }

        protected bool Equals(MachineInformation other)
        {
            // Compares Resolution, DesktopVersion and MachineCode as strings and AppInfo through
            // object.Equals, which for arrays means the same array instance, so two arrays with
            // equal elements count as different.
            return string.Equals(Resolution, other.Resolution) && Equals(AppInfo, other.AppInfo)
                                                               && string.Equals(DesktopVersion, other.DesktopVersion)
                                                               && string.Equals(MachineCode, other.MachineCode);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Resolution?.GetHashCode() ?? 0;
                // Each step multiplies the running hash by 397 and XORs in the next property's
                // hash, with null counting as 0; with Resolution null, this step's result is just
                // AppInfo's hash.
                hashCode = (hashCode * 397) ^ (AppInfo?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (DesktopVersion?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (MachineCode?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Os?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Addins?.GetHashCode() ?? 0);
                return hashCode;
            }
        }

        #endregion
    }
}
