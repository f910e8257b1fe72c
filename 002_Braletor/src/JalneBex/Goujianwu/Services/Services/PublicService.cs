/*
 * Adds nothing to BaseService; it only exposes the shared request handling as a concrete service.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Services
{
    internal class PublicService : BaseService
    {
    }
}
