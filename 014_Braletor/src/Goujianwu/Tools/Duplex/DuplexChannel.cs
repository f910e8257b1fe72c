using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Tools.Duplex
{
    /// <summary>
    /// Two-way text channel to a program on this machine: a TCP connection to 127.0.0.1 carrying
    /// UTF-8 lines both ways. Lines arrive on a background thread.
    /// </summary>
    public class DuplexChannel : IDisposable
    {
        private TcpClient _client;
        private StreamWriter _writer;

        /// <summary>
        /// Raised for every line received.
        /// </summary>
        public event EventHandler<string> LineReceived;

        /// <summary>
        /// Raised once when the other side closes or the connection fails (with the exception, else
        /// null); not raised by <see cref="Dispose"/>.
        /// </summary>
        public event EventHandler<Exception> Closed;

        public void Connect(int port)
        {
            _client = new TcpClient();
            _client.Connect(IPAddress.Loopback, port);
            var stream = _client.GetStream();
            _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(stream, Encoding.UTF8);
            var client = _client;
            Task.Run(() => Receive(client, reader));
        }

        public void Send(string line)
        {
            _writer.WriteLine(line);
        }

        public void Dispose()
        {
            var client = _client;
            _client = null;
            client?.Close();
        }

        private void Receive(TcpClient client, StreamReader reader)
        {
            Exception error = null;
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    LineReceived?.Invoke(this, line);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                error = e;
            }
            if (_client == client)
            {
                Closed?.Invoke(this, error);
            }
        }
    }
}
