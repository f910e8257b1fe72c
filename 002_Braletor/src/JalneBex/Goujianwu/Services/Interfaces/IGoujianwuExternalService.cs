/*
 * Base contract in which each external service reports a GUID as its id.
 */
using System;
namespace Braletor.JalneBex.Goujianwu.Services.Interfaces
{
    public interface IGoujianwuExternalService
    {
        Guid GetServiceId();
    }
}
