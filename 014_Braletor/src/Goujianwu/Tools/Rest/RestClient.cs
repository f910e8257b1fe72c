/*
 * Invoke configures the RequestData if needed, then reads the RequestDataAttribute of its runtime
 * type and builds a RestSharp request from the marked properties. It then either executes that
 * request or reuses a stored reply, and passes the headers and content to the handler. Cached
 * replies live per RestClient instance with no expiry, and a stored entry is replaced only by a
 * forced call. BuildRequest places each property value according to its RequestDataType. Format
 * renders values in the invariant culture, so numbers in routes, queries and headers do not depend
 * on the thread's locale.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Serialization;
using RestSharp;

namespace Braletor.Goujianwu.Tools.Rest
{
    /// <summary>
    /// Sends the request a <see cref="RequestData"/> describes to the base address given at
    /// construction and hands the reply text and headers to the response handler. A reply that
    /// does not arrive, or arrives with a status outside 2xx, throws HttpRequestException.
    /// </summary>
    public class RestClient : IRestService
    {
        public RestClient(string baseUrl)
        {
            // Request routes built later are relative to this base address.
            Client = new RestSharp.RestClient(baseUrl);
        }

        private RestSharp.RestClient Client { get; }

        /// <summary>
        /// Keyed by the string built in Invoke; entries are never removed.
        /// </summary>
        private ConcurrentDictionary<string, IRestResponse> Cache { get; } = new ConcurrentDictionary<string, IRestResponse>();

        public async Task<T> Invoke<T>(RequestData data, IResponseHandler handler, bool force)
        {
            // Must come before BuildRequest, because Configure can set the property values read
            // there.
            await data.EnsureConfigured().ConfigureAwait(false);

            // Looked up with inheritance, so a subclass uses its base type's route and method
            // unless it declares its own attribute.
            var attribute = data.GetType().GetCustomAttribute<RequestDataAttribute>(true);
            var request = BuildRequest(data, attribute, out var cacheValues);
            var cacheKey = attribute.UsingCache
                ? $"{(string.IsNullOrEmpty(attribute.CacheKey) ? attribute.Path : attribute.CacheKey)} {request.Method} {Client.BuildUri(request)} {cacheValues}"
                : null;

            // A network call happens only when caching is off, the call is forced, or no reply is
            // stored yet; otherwise the stored reply is reused.
            if (cacheKey == null || force || !Cache.TryGetValue(cacheKey, out var response))
            {
                response = await Client.ExecuteAsync(request).ConfigureAwait(false);
                // Anything other than Completed means no reply came back, such as a transport
                // error or a timeout.
                if (response.ResponseStatus != ResponseStatus.Completed)
                {
                    throw new HttpRequestException($"{request.Method} {Client.BuildUri(request)} failed: {response.ErrorMessage}", response.ErrorException);
                }
                if (!response.IsSuccessful)
                {
                    throw new HttpRequestException($"{request.Method} {Client.BuildUri(request)} returned {(int)response.StatusCode} {response.StatusDescription}: {response.Content}");
                }
                // Only successful replies reach this point, because failures throw above, so
                // errors are never cached.
                if (cacheKey != null)
                {
                    Cache[cacheKey] = response;
                }
            }

            // Header names are case-insensitive, so a handler can look up "content-type" in any
            // casing; a repeated header keeps its last value.
            var headers = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var header in response.Headers.Where(h => h.Name != null))
            {
                headers[header.Name] = header.Value;
            }
            return handler.HandleResponse<T>(data, headers, response.Content);
        }

        private static RestRequest BuildRequest(RequestData data, RequestDataAttribute attribute, out string cacheValues)
        {
            // Takes public and non-public instance properties; properties whose value is null are
            // dropped here, so they never reach the route, query, headers, cache key or body.
            var parameters = data.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(p => new { Property = p, Attribute = p.GetCustomAttribute<RequestDataPropertyAttribute>(true) })
                .Where(p => p.Attribute != null)
                .Select(p => new { Name = p.Attribute.Alias ?? p.Property.Name, p.Attribute, Value = p.Property.GetValue(data) })
                .Where(p => p.Value != null)
                .ToList();

            var pathValues = parameters.Where(p => p.Attribute.RequestDataType == RequestDataType.Path).ToList();
            // The array length is the highest index plus one. For example, Path values at indexes
            // 0 and 2 give length 3, and the unused slot 1 stays null, which string.Format renders
            // as empty.
            var segments = new object[pathValues.Count == 0 ? 0 : pathValues.Max(p => p.Attribute.Index) + 1];
            // Escaping keeps a value inside one segment, so "a b/c" becomes "a%20b%2Fc".
            pathValues.ForEach(p => segments[p.Attribute.Index] = Uri.EscapeDataString(Format(p.Value)));
            var path = string.Format(CultureInfo.InvariantCulture, attribute.Path, segments);

            // The method name is parsed case-insensitively into RestSharp's Method enum, so "get"
            // and "GET" both work.
            var request = new RestRequest(path, (Method)Enum.Parse(typeof(Method), attribute.Method, true));
            var bodyMembers = new Dictionary<string, object>();
            object body = null;
            cacheValues = string.Empty;
            foreach (var parameter in parameters)
            {
                switch (parameter.Attribute.RequestDataType)
                {
                    case RequestDataType.Query:
                        request.AddQueryParameter(parameter.Name, Format(parameter.Value));
                        break;
                    case RequestDataType.Header:
                        request.AddHeader(parameter.Name, Format(parameter.Value));
                        break;
                    case RequestDataType.Cache:
                        // Appended in property order; these values only shape the cache key.
                        cacheValues += $"{parameter.Name}={Format(parameter.Value)};";
                        break;
                    case RequestDataType.Body when parameter.Attribute.RequestDataFormat == RequestDataFormat.File:
                        request.AddFile(parameter.Name, Format(parameter.Value));
                        break;
                    // An unaliased body value replaces the whole body, and when one is present the
                    // aliased members collected below are not sent.
                    case RequestDataType.Body when parameter.Attribute.Alias == null:
                        body = parameter.Value;
                        break;
                    case RequestDataType.Body:
                        bodyMembers[parameter.Name] = parameter.Value;
                        break;
                }
            }

            if (body != null || bodyMembers.Count > 0)
            {
                // Uses the default camelCase serializer, so property names of a body object go out
                // camelCased.
                var json = JsonSerializer.GetSerializer().Serialize(body ?? bodyMembers);
                request.AddParameter("application/json", json, ParameterType.RequestBody);
            }
            return request;
        }

        private static string Format(object value)
        {
            switch (value)
            {
                // Handled before IFormattable so a bool always goes out in lower case, giving
                // "true" rather than "True".
                case bool b:
                    return b ? "true" : "false";
                case IFormattable formattable:
                    // Invariant formatting keeps 1.5 as "1.5" even under a culture that writes
                    // "1,5".
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
    }
}
