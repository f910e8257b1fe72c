using System;
using System.Runtime.Serialization;

using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Services.Properties;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;
using Braletor.JalneBex.Goujianwu.Tools.Text;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Authentication
{
    /// <summary>
    ///     <para>
    ///         用户授权请求数据。
    ///     </para>
    /// </summary>
    [DataContract]
    internal abstract class AuthenticationRequestData : RequestData
    {
        /// <summary>
        ///     随机数。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "nonce")]
        internal string Nonce { get; set; }
        
        /// <summary>
        ///     Creates the nonce and the encrypted authorization of the current session.
        /// </summary>
        protected AuthenticationRequestData()
        {
            // A fresh nonce per request, sent in the query and also copied into the encrypted
            // session below.
            Nonce = Guid.NewGuid().ToString();
            
            // CurrentSession builds a new session object on each read, so the nonce set here
            // belongs to this request alone.
            var session = DesktopSession.CurrentSession;
            session.Nonce = Nonce;
            // The session is serialized after its nonce is set, so the encrypted header carries
            // the same nonce as the query.
            Authorization = Encrypting.RsaEncrypt(JsonHelper.Helper.Serialize(session), Properties.Resources.PublicKey);
        }

        /// <summary>
        ///     用户授权码。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Header)]
        internal string Authorization { get; set; }
    }
}
