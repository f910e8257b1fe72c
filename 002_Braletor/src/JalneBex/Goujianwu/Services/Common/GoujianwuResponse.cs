/*
 * Service reply envelope of code, message and data, mapped by DataContract names. GetData returns
 * the data only when the code is success, ignoring case, and otherwise throws the exception
 * ExceptionFactory builds from code and message.
 */
using System;
using System.Runtime.Serialization;
using Braletor.JalneBex.Goujianwu.Services.Exceptions;

namespace Braletor.JalneBex.Goujianwu.Services.Common
{
    [DataContract]
    public class GoujianwuResponse<T>
    {
        [DataMember(Name = "code")]
        public string Code { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        [DataMember(Name = "data")]
        private T Data { get; set; }

        public T GetData()
        {
            if (!Code.Equals("success", StringComparison.InvariantCultureIgnoreCase))
                throw ExceptionFactory.Factory.GenerateException(Code, Message);
            return Data;
        }
    }
}
