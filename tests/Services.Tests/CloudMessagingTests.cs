using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Config;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.Serialization;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// The cloud-messaging daemon as the container gives it, against the relay stand-in (stubs/GcmRelay, copied
    /// beside the tests; it writes its port to the registry this process reads) and the server stand-in's meta.
    /// The host's dispatcher is played here; the view service is the add-in's WPF one (no implementation of it loads
    /// under Mono), so the test reads from the daemon's log what it does with the message on the dispatcher.
    /// </summary>
    [Collection("Services")]
    public class CloudMessagingTests
    {
        private readonly ServicesFixture _fixture;

        public CloudMessagingTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task RelayedMessageReachesTheDaemonOnTheDispatcher()
        {
            var container = _fixture.Container;
            // GoujianwuApp registers the meta of the static host; the add-in registers the dispatcher.
            using (var client = new WebClient())
                container.Singleton(JsonSerializer.GetSerializer().Deserialize<GlobalMeta>(Encoding.UTF8.GetString(
                    client.DownloadData(container.GetService<IStaticFileService>().GetStaticFile("/common/meta.json")))));
            var dispatcher = new LoggingDispatcher();
            container.Singleton<IDispatcherService>(dispatcher);
            var user = await container.GetService<IUserService>().SignIn(new SignInEntity
            {
                UserName = "designer",
                Password = "design123",
                VirtualUserId = EntityId.InvalidEntityId
            });
            Assert.True(user.Ok(), user.Reason);

            var relay = StartRelay();
            var daemon = container.GetService<IGcmDaemon>();
            try
            {
                await NextLine(relay, "listening");
                daemon.Initialize();
                Assert.Equal("registered app=GoujianwuStandIn version=1.0.0.0 user=" + user.Data.Id, await NextLine(relay, "registered"));

                var input = new StreamWriter(relay.StandardInput.BaseStream, new UTF8Encoding(false)) { AutoFlush = true };
                input.WriteLine("{\"title\":\"新构件上线\",\"content\":[\"门窗族已更新\"]}");

                Assert.Same(dispatcher.Log.Task, await Task.WhenAny(dispatcher.Log.Task, Task.Delay(30000)));
                Assert.Contains("[BraletorCloudMessagingDaemon]" + Environment.NewLine + "{\"title\":\"新构件上线\",\"content\":[\"门窗族已更新\"]}",
                    dispatcher.Log.Task.Result.Replace("Braletor.Goujianwu.Services.Services.", ""));
            }
            finally
            {
                daemon.Destroy();
                relay.StandardInput.Close();
                if (!relay.WaitForExit(10000)) relay.Kill();
            }
        }

        private static Process StartRelay()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GcmRelay.exe");
            var onMono = Type.GetType("Mono.Runtime") != null;
            return Process.Start(new ProcessStartInfo
            {
                FileName = onMono ? "mono" : exe,
                Arguments = onMono ? "\"" + exe + "\"" : "",
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            });
        }

        private static async Task<string> NextLine(Process relay, string prefix)
        {
            var read = Task.Run(() =>
            {
                string line;
                while ((line = relay.StandardOutput.ReadLine()) != null && !line.StartsWith(prefix))
                {
                }
                return line;
            });
            Assert.Same(read, await Task.WhenAny(read, Task.Delay(30000)));
            return read.Result;
        }

        /// <summary>The host's dispatcher: runs the action at once, keeping what it logs.</summary>
        private class LoggingDispatcher : IDispatcherService
        {
            public TaskCompletionSource<string> Log { get; } = new TaskCompletionSource<string>();

            public void DispatcherInvoke(Action action)
            {
                var console = Console.Out;
                var log = new StringWriter();
                Console.SetOut(log);
                try
                {
                    action();
                }
                finally
                {
                    Console.SetOut(console);
                }
                Log.TrySetResult(log.ToString());
            }

            public bool CheckAccess() => true;

            public T DispatcherInvoke<T>(Func<T> func) => func();
        }
    }
}
