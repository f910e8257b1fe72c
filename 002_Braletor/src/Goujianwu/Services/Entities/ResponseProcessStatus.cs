/*
 * Process stages stored as signed bytes; Failed is -1 and Success is 99.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    public enum ResponseProcessStatus : sbyte
    {
        Prepare = 0,
        Processing = 1,
        Success = 99,
        Failed = -1
    }
}
