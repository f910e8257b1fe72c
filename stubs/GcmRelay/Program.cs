// GcmRelay: stand-in for the message relay of the desktop platform GDP (not the project's code; GDP can't be had).
// Listens on 127.0.0.1 (the port given, else a free one) and writes the port where GCMClient reads it:
// HKLM\SOFTWARE\WOW6432Node\Braletor\GDP\2.0, value MessagePort (under Mono, Mono's file registry: the folder named
// by MONO_REGISTRY_PATH, else /etc/mono/registry). A client registers with one JSON line {"app","version","user"};
// each non-empty line read from the relay's input (UTF-8) is then sent to every registered client as the server message
// {"type":1,"message":<the line>}. At the end of its input it removes the port value and stops.
//   mono stubs/GcmRelay/bin/Debug/net48/GcmRelay.exe [port]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GcmRelay
{
    internal static class Program
    {
        private const string Key = @"SOFTWARE\WOW6432Node\Braletor\GDP\2.0";
        private static readonly List<StreamWriter> Clients = new List<StreamWriter>();

        private static int Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            using (var key = Registry.LocalMachine.CreateSubKey(Key))
            {
                key.SetValue("MessagePort", port);
            }
            Console.WriteLine("listening on 127.0.0.1:{0} (HKLM\\{1} MessagePort)", port, Key);
            Task.Run(() => Accept(listener));

            var input = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                var envelope = JsonConvert.SerializeObject(new { type = 1, message = line });
                lock (Clients)
                {
                    Clients.RemoveAll(client => !TrySend(client, envelope));
                    Console.WriteLine("relayed to {0} client(s): {1}", Clients.Count, line);
                }
            }

            using (var key = Registry.LocalMachine.CreateSubKey(Key))
            {
                key.DeleteValue("MessagePort", false);
            }
            listener.Stop();
            return 0;
        }

        private static async Task Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
                {
                    return;
                }
                var _ = Task.Run(() => Serve(client));
            }
        }

        /// <summary>Takes the client's registration, then keeps it registered until it closes.</summary>
        private static void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.UTF8);
            var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            try
            {
                var registration = reader.ReadLine();
                if (registration == null) return;
                var r = JObject.Parse(registration);
                lock (Clients)
                {
                    Clients.Add(writer);
                }
                Console.WriteLine("registered app={0} version={1} user={2}", r["app"], r["version"], r["user"]);
                while (reader.ReadLine() != null)
                {
                }
            }
            catch (Exception e) when (e is IOException || e is JsonException)
            {
            }
            finally
            {
                lock (Clients)
                {
                    Clients.Remove(writer);
                }
                client.Close();
            }
            Console.WriteLine("client left");
        }

        private static bool TrySend(StreamWriter client, string line)
        {
            try
            {
                client.WriteLine(line);
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return false;
            }
        }
    }
}
