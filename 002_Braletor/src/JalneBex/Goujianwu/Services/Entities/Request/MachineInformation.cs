/*
 * Request body describing this machine. Generate gathers the installed Revit versions, a machine
 * code and an OS description, and leaves FrameworkVersion, HardwareInfo and SessionId unset.
 * DesktopSession sends the result to the service when it needs a new session. Equality and hashing
 * cover all six members.
 */
using System.Linq;
using System.Runtime.Serialization;
using Braletor.JalneBex.Goujianwu.Tools.Revit;
using Braletor.JalneBex.Goujianwu.Tools.Windows;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Request
{
    /// <summary>
    ///     机器码请求实体
    /// </summary>
    [DataContract]
    public class MachineInformation
    {
        /// <summary>
        ///     .NET框架版本
        /// </summary>
        [DataMember(Name = "frameworkVersion")]
        public string FrameworkVersion { get; set; }

        /// <summary>
        ///     安装Revit版本
        /// </summary>
        [DataMember(Name = "appInfo")]
        public string[] AppInfo { get; set; }

        /// <summary>
        ///     硬件编号
        /// </summary>
        [DataMember(Name = "hardwareInfo")]
        public string HardwareInfo { get; set; }

        /// <summary>
        ///     机器码
        /// </summary>
        [DataMember(Name = "machineCode")]
        public string MachineCode { get; set; }

        /// <summary>
        ///     操作系统
        /// </summary>
        [DataMember(Name = "os")]
        public string Os { get; set; }

        /// <summary>
        ///     会话编号
        /// </summary>
        [DataMember(Name = "sessionId")]
        public long? SessionId { get; set; }

        /// <summary>
        ///     创建机器码请求实体
        /// </summary>
        /// <param name="machineCode">已获取的机器码</param>
        /// <returns>实体类</returns>
        public static MachineInformation Generate(string machineCode)
        {
            // Each detected version v becomes "Revit" followed by v, so a detected 2020 is sent as
            // Revit2020. A non-blank machineCode is reused as is, while null, empty or whitespace
            // triggers a fresh calculation. Os reads like "<version> x64" on a 64-bit system and
            // "<version> x32" otherwise.
            return new MachineInformation
            {
                AppInfo = RevitInstallationDetector.GetAllInstalledRevit().Select(v => $"Revit{v}").ToArray(),
                MachineCode = string.IsNullOrWhiteSpace(machineCode)
                    ? MachineIdentification.CalculateMachineIdentification()
                    : machineCode,
                Os = $"{WindowsRegistry.OsVersion} x{(System.Environment.Is64BitOperatingSystem ? 64 : 32)}"
            };
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // A null or foreign-type argument returns false before the typed overload runs.
            return obj is MachineInformation information && Equals(information);
        }

        /// <summary>
        ///     比较
        /// </summary>
        /// <param name="other">另外一个节点</param>
        /// <returns>是否相同</returns>
        protected bool Equals(MachineInformation other)
        {
            // AppInfo goes through object.Equals, which compares arrays by reference. Two
            // instances from separate Generate calls therefore differ here even when they list the
            // same versions. The string members compare by value and SessionId as a nullable.
            return string.Equals(FrameworkVersion, other.FrameworkVersion) && Equals(AppInfo, other.AppInfo) &&
                   string.Equals(HardwareInfo, other.HardwareInfo) && string.Equals(MachineCode, other.MachineCode) &&
                   string.Equals(Os, other.Os)
                   && SessionId == other.SessionId;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-XOR steps wrap on overflow.
            unchecked
            {
                var hashCode = FrameworkVersion?.GetHashCode() ?? 0;
                // The array hash is also reference-based, which stays consistent with the
                // reference comparison in Equals.
                hashCode = (hashCode * 397) ^ (AppInfo?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (HardwareInfo?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (MachineCode?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Os?.GetHashCode() ?? 0);
                // A null SessionId hashes to 0.
                hashCode = (hashCode * 397) ^ SessionId.GetHashCode();
                return hashCode;
            }
        }
    }
}
