/*
 * Turns raw REST reply content into a typed result. It deserializes the JSON envelope with
 * Newtonsoft and throws the factory's exception for any code other than success. It then lets the
 * first matching response modifier adjust the data using the reply headers. The single modifier
 * copies the pagination total-count header into data that implements IPaging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braletor.Goujianwu.Services.Exceptions;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Rest;
using Braletor.Goujianwu.Tools.Serialization;

namespace Braletor.Goujianwu.Services.Common
{
    internal class GoujianwuResponseHandler : LogObject, IResponseHandler
    {
        /// <summary>
        /// A modifier declares which payloads it handles through IsValid and rewrites them using
        /// the headers.
        /// </summary>
        private interface IResponseModifier
        {
            bool IsValid(object response);
            object Modify(object response, IDictionary<string, object> headers);
        }

        private class PagingResponseModifier : Braletor.Goujianwu.Core.RuntimeObject, IResponseModifier
        {
            private const string PagingHeader = "X-Pagination-Total-Count";

            public bool IsValid(object response)
            {
                return response is IPaging;
            }

            public object Modify(object response, IDictionary<string, object> headers)
            {
                try
                {
                    var paging = response as IPaging;
                    if (paging != null)
                    {
                        // The header lookup ignores case. If the header is absent, FirstOrDefault
                        // yields a default pair whose null Value converts to 0, so TotalCount
                        // becomes 0.
                        var header = headers.FirstOrDefault(h =>
                            string.Equals(h.Key, PagingHeader, StringComparison.CurrentCultureIgnoreCase));
                        paging.TotalCount = Convert.ToInt32(header.Value);
                    }
                }
                catch (Exception ex)
                {
                    // A non-numeric header such as "abc" makes Convert throw. The error is logged
                    // and the payload is returned with TotalCount unchanged.
                    Error(ex);
                }
                return response;
            }
        }

        /// <summary>
        /// Order matters: only the first modifier whose IsValid accepts the data is applied.
        /// </summary>
        private IEnumerable<IResponseModifier> Modifiers { get; } = new IResponseModifier[]
            {
                new PagingResponseModifier()
            };

        public T HandleResponse<T>(RequestData request, IDictionary<string, object> headers, object content)
        {
            var str = content == null ? null : content.ToString();
            // Null, empty or whitespace content returns default(T) without deserializing.
            if (string.IsNullOrWhiteSpace(str))
            {
                return default(T);
            }
            var response = JsonSerializer.GetSerializer(JsonSerializeType.NewtonsoftJson).Deserialize<GoujianwuResponse<T>>(str);
            // The comparison ignores case, so "SUCCESS" also passes.
            if (!response.Code.Equals("success", StringComparison.InvariantCultureIgnoreCase))
            {
                throw ExceptionFactory.Factory.GenerateException(response.Code, response.Message);
            }

            var modifier = Modifiers.FirstOrDefault(m => m.IsValid(response.Data));
            if (modifier != null)
            {
                // The cast back to T holds because the paging modifier returns the same object it
                // received.
                response.Data = (T)modifier.Modify(response.Data, headers);
            }
            return response.Data;
        }
    }
}
