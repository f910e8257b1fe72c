/*
 * Tags a message as either informational or an error.
 */
namespace Braletor.Goujianwu.UI.Models
{
    public enum MessageType
    {
        Info,
        Error
    }
}
