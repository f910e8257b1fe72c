using System;

namespace Braletor.Goujianwu.IPC
{
    /// <summary>
    /// The pipe address of a contract served by a process: the server builds it from its own process id, the client
    /// from the id it was given, so both meet on the same pipe.
    /// </summary>
    internal static class NamedPipeIPCAddress
    {
        public static Uri Get(int processId, Type contract)
        {
            return new Uri($"net.pipe://localhost/{processId}/{contract.FullName}");
        }
    }
}
