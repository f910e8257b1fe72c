/*
 * Signed-byte processing states; Success is 99 and Failed -1, so value order isn't progress order.
 */
namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family
{
    public enum ProcessStatus : sbyte
    {
        Prepare = 0,
        Processing = 1,
        Success = 0x63,
        Failed = -1
    }
}
