using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;

namespace Braletor.Goujianwu.IPC
{
    /// <summary>
    /// Serves the service class T on this process's named pipe, one endpoint for each service contract T
    /// implements; WCF creates the instances of T that answer the calls.
    /// </summary>
    public class NamedPipeIPCServer<T>
    {
        private ServiceHost _host;

        public bool HasStarted()
        {
            return _host != null;
        }

        public void Start(int timeout)
        {
            var host = new ServiceHost(typeof(T));
            var processId = Process.GetCurrentProcess().Id;
            foreach (var contract in typeof(T).GetInterfaces().Where(type => type.IsDefined(typeof(ServiceContractAttribute), false)))
            {
                host.AddServiceEndpoint(contract, new NetNamedPipeBinding(), NamedPipeIPCAddress.Get(processId, contract));
            }
            host.Open(TimeSpan.FromMilliseconds(timeout));
            _host = host;
        }

        public void Close(int timeout)
        {
            _host?.Close(TimeSpan.FromMilliseconds(timeout));
            _host = null;
        }
    }
}
