using System;
using Braletor.Goujianwu.Tools.Duplex;
using Braletor.Goujianwu.Tools.Serialization;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Tools.Message
{
    /// <summary>
    /// Client of the cloud messaging that the desktop platform GDP relays. GDP listens on
    /// 127.0.0.1 at the port in its registry key (value "MessagePort"); the client registers with
    /// one JSON line {"app", "version", "user"} and then receives JSON lines {"type", "message"},
    /// where type is a <see cref="MessageType"/>.
    /// </summary>
    public sealed class GCMClient : IDisposable
    {
        private const string GdpKey = @"SOFTWARE\WOW6432Node\Braletor\GDP\2.0";
        private readonly object _locker = new object();
        private DuplexChannel _channel;

        private GCMClient()
        {
        }

        public static GCMClient Client { get; } = new GCMClient();

        public event EventHandler<MessageReceivedEventArgs> ServerMessageReceived;

        /// <summary>
        /// Connects and registers the user. A failure to connect, and later the loss of the
        /// connection, go to the exception handler.
        /// </summary>
        public void Start(string appName, string appVersion, string userId, IGCMClientExceptionHandler exceptionHandler)
        {
            lock (_locker)
            {
                Stop();
                var channel = new DuplexChannel();
                channel.LineReceived += OnLineReceived;
                channel.Closed += (sender, e) => exceptionHandler?.HandleException(e ?? new InvalidOperationException("GDP closed the message connection"));
                try
                {
                    using (var key = Registry.LocalMachine.OpenSubKey(GdpKey))
                    {
                        var port = key?.GetValue("MessagePort") ?? throw new InvalidOperationException("GDP message port not found in " + GdpKey);
                        channel.Connect(Convert.ToInt32(port));
                    }
                    channel.Send(JsonSerializer.GetSerializer().Serialize(new { app = appName, version = appVersion, user = userId }));
                    _channel = channel;
                }
                catch (Exception e)
                {
                    channel.Dispose();
                    exceptionHandler?.HandleException(e);
                }
            }
        }

        public void Stop()
        {
            lock (_locker)
            {
                _channel?.Dispose();
                _channel = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void OnLineReceived(object sender, string line)
        {
            Envelope envelope;
            try
            {
                envelope = JsonSerializer.GetSerializer().Deserialize<Envelope>(line);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return;
            }
            if (envelope?.Type == MessageType.Server)
            {
                ServerMessageReceived?.Invoke(this, new MessageReceivedEventArgs(envelope.Message));
            }
        }

        private class Envelope
        {
            public string Message { get; set; }

            public MessageType Type { get; set; }
        }
    }
}
