using Braletor.Goujianwu.Tools.OS;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class MemoryUnitExtensions
    {
        public static string GetLabel(this MemoryUnit unit)
        {
            switch (unit)
            {
                case MemoryUnit.Bytes:
                    return "B";
                case MemoryUnit.Kilobytes:
                    return "KB";
                case MemoryUnit.Megabytes:
                    return "MB";
                case MemoryUnit.Gigabytes:
                    return "GB";
                case MemoryUnit.Terabytes:
                    return "TB";
                default:
                    return string.Empty;
            }
        }
    }
}
