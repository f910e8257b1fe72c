using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Rest;
using Xunit;

namespace Tools.Tests
{
    public class RestServiceTests
    {
        public class Entity
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// "{0}" takes the Path property with Index 0, e.g. ContentId 7 gives "/contents/7/items".
        /// </summary>
        [RequestData("/contents/{0}/items", RequestMethod.HttpPost)]
        public class ItemsRequestData : RequestData
        {
            public int Configured { get; private set; }

            [RequestDataProperty(RequestDataType = RequestDataType.Path, Index = 0)]
            public long? ContentId { get; set; }

            /// <summary>
            /// Only set query values are sent. With Keyword null the query is "?page_size=30"
            /// alone.
            /// </summary>
            [RequestDataProperty(Alias = "page_size")]
            public int PageSize { get; set; }

            [RequestDataProperty(Alias = "keyword")]
            public string Keyword { get; set; }

            [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-trigger")]
            public string Trigger { get; set; }

            [RequestDataProperty(RequestDataType = RequestDataType.Body)]
            public Entity Item { get; set; }

            /// <summary>
            /// Configure runs on the first send only, and again after Reset, which the trigger
            /// count shows: "call 1", "call 1", "call 2".
            /// </summary>
            protected override Task Configure()
            {
                Trigger = "call " + ++Configured;
                return Task.CompletedTask;
            }
        }

        private class RecordingHandler : IResponseHandler
        {
            public IDictionary<string, object> Headers { get; private set; }

            public T HandleResponse<T>(RequestData request, IDictionary<string, object> headers, object content)
            {
                Headers = headers;
                // This cast through object works only for T string, the only T these tests use.
                return (T)(object)("handled " + content);
            }
        }

        private class ReceivedRequest
        {
            public string Method;
            public string Path;
            public string Query;
            public string Trigger;
            public string Body;
        }

        private class Server : IDisposable
        {
            public HttpListener Listener;
            public string BaseUrl;
            public List<ReceivedRequest> Received = new List<ReceivedRequest>();
            public Task Served;

            public void Dispose() => Listener.Close();
        }

        /// <summary>
        /// Serves the given number of requests on 127.0.0.1, answering each with the status and
        /// text given, and records what arrived.
        /// </summary>
        private static Server Serve(int requests, int status, string text)
        {
            // Binding port 0 lets the system pick a free port. It is released again for
            // HttpListener to take, which leaves a short gap in which another process could claim
            // it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new Server { Listener = new HttpListener(), BaseUrl = $"http://127.0.0.1:{port}" };
            // HttpListener prefixes have to end with "/".
            server.Listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Listener.Start();
            server.Served = Task.Run(async () =>
            {
                for (var i = 0; i < requests; i++)
                {
                    var context = await server.Listener.GetContextAsync();
                    // The body is read in full and recorded before the reply is written.
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        server.Received.Add(new ReceivedRequest
                        {
                            Method = context.Request.HttpMethod,
                            Path = context.Request.Url.AbsolutePath,
                            Query = context.Request.Url.Query,
                            Trigger = context.Request.Headers["Local-trigger"],
                            Body = reader.ReadToEnd()
                        });
                    }
                    var bytes = Encoding.UTF8.GetBytes(text);
                    context.Response.StatusCode = status;
                    context.Response.ContentLength64 = bytes.Length;
                    // The handler looks this header up in lower case, so the client passes header
                    // names lowercased.
                    context.Response.AddHeader("X-Pagination-Total-Count", "42");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // Closing the output stream ends the response. Without it the client would
                    // keep waiting for the body.
                    context.Response.OutputStream.Close();
                }
            });
            return server;
        }

        [Fact]
        public async Task Invoke_SendsDescribedRequestAndHandsReplyToHandler()
        {
            using (var server = Serve(1, 200, "{\"code\":\"success\"}"))
            {
                var handler = new RecordingHandler();
                var request = new ItemsRequestData { ContentId = 7, PageSize = 30, Item = new Entity { Name = "duct" } };

                var result = await new RestClient(server.BaseUrl).Invoke<string>(request, handler, false);
                // Awaiting the server makes Received complete before it is read, and surfaces any
                // failure inside the serving loop.
                await server.Served;

                var received = server.Received[0];
                Assert.Equal("POST", received.Method);
                Assert.Equal("/contents/7/items", received.Path);
                Assert.Equal("?page_size=30", received.Query);
                Assert.Equal("call 1", received.Trigger);
                // The body is the Item property alone, with camel-case names.
                Assert.Equal("{\"name\":\"duct\"}", received.Body);
                Assert.Equal("handled {\"code\":\"success\"}", result);
                Assert.Equal("42", handler.Headers["x-pagination-total-count"]);
            }
        }

        [Fact]
        public async Task Invoke_ConfiguresOnceUntilReset()
        {
            using (var server = Serve(3, 200, "ok"))
            {
                var client = new RestClient(server.BaseUrl);
                var request = new ItemsRequestData { ContentId = 1 };

                await client.Invoke<string>(request, new RecordingHandler(), false);
                await client.Invoke<string>(request, new RecordingHandler(), false);
                // Reset returns the same request, now due to be configured again.
                await client.Invoke<string>(request.Reset(), new RecordingHandler(), false);
                await server.Served;

                Assert.Equal(new[] { "call 1", "call 1", "call 2" }, server.Received.ConvertAll(r => r.Trigger));
            }
        }

        [Fact]
        public async Task Invoke_NonSuccessStatusThrowsWithoutCallingHandler()
        {
            using (var server = Serve(1, 404, "no such endpoint"))
            {
                var handler = new RecordingHandler();

                var error = await Record.ExceptionAsync(() =>
                    new RestClient(server.BaseUrl).Invoke<string>(new ItemsRequestData { ContentId = 1 }, handler, false));
                await server.Served;

                // The type is compared by name, so this test does not reference System.Net.Http.
                Assert.Equal("System.Net.Http.HttpRequestException", error?.GetType().FullName);
                Assert.Contains("404", error.Message);
                // Headers is set only inside HandleResponse. Null means the handler never ran.
                Assert.Null(handler.Headers);
            }
        }
    }
}
