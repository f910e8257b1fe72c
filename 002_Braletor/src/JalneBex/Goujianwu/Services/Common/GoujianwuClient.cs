/*
 * Sends a RequestData to the service host over RestSharp and returns the typed data it carries. It
 * checks CacheManager first and stores successful results back. Each network call reports Online
 * or Offline to the status handler, depending on whether an HTTP 200 response arrived.
 * GenerateRequest builds the request from the endpoint, method, JSON body, query pairs and headers
 * that RequestData supplies.
 */
using System;
using System.Linq;
using System.Net;
using Braletor.JalneBex.Goujianwu.Services.Cache;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;
using Braletor.JalneBex.Goujianwu.Tools.Debug;
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using Braletor.JalneBex.Goujianwu.Tools.Text;
using RestSharp;
using RestSharp.Serializers;

namespace Braletor.JalneBex.Goujianwu.Services.Common
{
    internal class GoujianwuClient : IGoujianwuService
    {
        private ILog Logger { get; } = LogManager.Manager.GetLogger<GoujianwuClient>();

        internal GoujianwuClient(Action<ServiceStatus> statusHandler)
        {
            StatusHandler = statusHandler;
            // Timeouts are in milliseconds: 10 s overall and 30 s for reading and writing.
            Client = new RestClient(Constants.ServiceHost)
            {
                Timeout = 10000,
                ReadWriteTimeout = 30000
            };
        }

        internal ServiceStatus Status { get; private set; }
        private Action<ServiceStatus> StatusHandler { get; }
        private IRestClient Client { get; }
        private ISerializer JsonSerializer { get; } = new GoujianwuJsonSerializer();

        public virtual T Invoke<T>(RequestData data)
        {
            var result = CacheManager.Manager.GetCachedResult<T>(data);
            // A non-null cached value skips the network call and leaves Status unchanged.
            if (result != null)
            {
                Logger.Info($"{data.GetType().Name} : Fetching result directly from memory cache");
                return result;
            }
            IRestResponse response = null;
            try
            {
                var start = DateTime.Now;
                response = Client.Execute(GenerateRequest(data));
                var end = DateTime.Now;
                Logger.Info($"{data.Endpoint}:{(end - start).TotalMilliseconds}ms");
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
            // A thrown transport error leaves response null, so it is handled like a non-200
            // reply: Offline is reported and default(T) returned.
            if (response == null || response.StatusCode != HttpStatusCode.OK)
            {
                StatusHandler?.Invoke(Status = ServiceStatus.Offline);
                return default(T);
            }
            StatusHandler?.Invoke(Status = ServiceStatus.Online);
            // GetData throws when the reply code is not success. Status has already been set to
            // Online, nothing is cached, and the exception reaches the caller.
            var res = JsonHelper.Helper.Deserialize<GoujianwuResponse<T>>(response.Content);
            Logger.Debug($"Result:{response.Content}");
            result = res.GetData();
            // Ignored unless the request type is one that caches.
            CacheManager.Manager.AddOrUpdate(data, result);
            return result;
        }

        private IRestRequest GenerateRequest(RequestData data)
        {
            Assert.NotNull(data, nameof(data));
            // Replacing the serializer makes bodies go through JsonHelper, the same helper that
            // parses replies.
            var request = new RestRequest(data.Endpoint, data.GetMethod()) {JsonSerializer = JsonSerializer};
            var body = data.GetBody();
            if (body != null)
                request.AddJsonBody(body);
            var query = data.GetQuerys();
            // Each pair is added with Item1 as the name and Item2 as the value.
            query?.ToList()
                .ForEach(q => { request.AddQueryParameter(q.Item1, q.Item2); });
            var headers = data.GetHeaders();
            headers?.ToList()
                .ForEach(h => { request.AddHeader(h.Item1, h.Item2); });
            // The debug line shows only query-string parameters, each value URI-escaped.
            Logger.Debug(
                $"[Request]{Client.BaseUrl}{request.Resource}?" +
                string.Join("&",
                    request.Parameters.Where(p => p.Type == ParameterType.QueryString)
                        .Select(p => $"{p.Name}={Uri.EscapeDataString(p.Value.ToString())}")));
            return request;
        }
    }
}
