using System.ServiceModel;

namespace Braletor.Goujianwu.IPC
{
    /// <summary>
    /// Client side of a contract that another process serves with NamedPipeIPCServer: its channel factory reaches
    /// the pipe of that process.
    /// </summary>
    public class NamedPipeIPCClient<T>
    {
        private NamedPipeIPCClient(ChannelFactory<T> channelFactory)
        {
            ChannelFactory = channelFactory;
        }

        public ChannelFactory<T> ChannelFactory { get; }

        public static NamedPipeIPCClient<T> Create(int processId)
        {
            return new NamedPipeIPCClient<T>(new ChannelFactory<T>(
                new NetNamedPipeBinding(),
                new EndpointAddress(NamedPipeIPCAddress.Get(processId, typeof(T)))));
        }
    }
}
