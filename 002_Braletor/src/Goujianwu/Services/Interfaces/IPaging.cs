/*
 * Marks paged payloads; the response handler fills TotalCount from the pagination total-count
 * header.
 */
namespace Braletor.Goujianwu.Services.Interfaces
{
    interface IPaging
    {
        int TotalCount { get; set; }
    }
}
