/*
 * Turns a raw response into typed data. The content's text is parsed as GoujianwuResponse<T> with
 * the short-date JSON setting. Unless Code equals "success" in any letter case, the exception
 * factory builds an exception from Code and Message and it is thrown; otherwise the wrapped data
 * is returned.
 */
using System;
using Braletor.JalneBex.Goujianwu.Services.Exceptions;
using Braletor.JalneBex.Goujianwu.Tools.Rest;
using Braletor.JalneBex.Goujianwu.Tools.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Common
{
    class GoujianwuResponseHandler : IResponseHandler
    {
        public T HandleResponse<T>(RequestData request, object content)
        {
            var response = JsonSerializer.GetSerializer(JsonSerializeType.ShortDate).Deserialize<GoujianwuResponse<T>>(content.ToString());
            if (!response.Code.Equals("success", StringComparison.InvariantCultureIgnoreCase)) throw ExceptionFactory.Factory.GenerateException(response.Code, response.Message);
            return response.GetData();
        }
            }
}
