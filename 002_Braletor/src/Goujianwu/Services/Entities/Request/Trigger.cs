/*
 * Lists where a request can be triggered from, each with a fixed numeric value.
 */
namespace Braletor.Goujianwu.Services.Entities.Request
{
    public enum Trigger
    {
        Ribbon = 0,
        Main = 1,
        ContextMenu = 2
    }
}
