using System;
using System.Linq;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.Tools.OS
{
    public static class MachineIdentification
    {
        /// <summary>
        /// MD5 of the processor id, board serial and BIOS serial, so it stays the same across
        /// restarts and reinstalls. Where WMI gives none of them (Mono), the machine name is
        /// hashed instead.
        /// </summary>
        public static string CalculateMachineIdentification()
        {
            var parts = Machine.Query("Win32_Processor", "ProcessorId")
                .Concat(Machine.Query("Win32_BaseBoard", "SerialNumber"))
                .Concat(Machine.Query("Win32_BIOS", "SerialNumber"))
                .ToArray();
            var source = parts.Length > 0 ? string.Join("|", parts) : Environment.MachineName;
            return source.Md5().ToUpperInvariant();
        }
    }
}
