/*
 * Holds upload policy fields from the server and turns them into either a presigned query-string
 * URI or an "OSS" Authorization header on a WebRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RestSharp.Extensions.MonoHttp;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    [DataContract]
    class UploadPolicy
    {
        [DataMember(Name = "accessId")]
        internal string AccessId { get; set; }
        [DataMember(Name = "callbackBody")]
        internal string CallbackBody { get; set; }
        [DataMember(Name = "host")]
        internal String Host { get; set; }
        [DataMember(Name = "expire")]
        internal long Expire { get; set; }
        [DataMember(Name = "objectKey")]
        internal string ObjectKey { get; set; }
        [DataMember(Name = "policy")]
        internal string Policy { get; set; }
        [DataMember(Name = "signature")]
        internal string Signature { get; set; }

        internal string GeneratePresignedUri()
        {
            // Every value is URL-encoded in a fixed order. A ObjectKey of "a b.rfa" becomes
            // Key=a+b.rfa, and an Expire of 1700000000 becomes Expires=1700000000.
            var parameters = new List<string>
            {
                string.Format("Key={0}", HttpUtility.UrlEncode(ObjectKey)),
                string.Format("Policy={0}", HttpUtility.UrlEncode(Policy)),
                string.Format("OSSAccessKeyId={0}", HttpUtility.UrlEncode(AccessId)),
                string.Format("Callback={0}", HttpUtility.UrlEncode(CallbackBody)),
                string.Format("Signature={0}", HttpUtility.UrlEncode(Signature)),
                string.Format("Expires={0}", HttpUtility.UrlEncode(Expire.ToString())),
                "success_action_status=200"
            };
            // Host is not encoded and is used as the prefix, giving
            // "<Host>?Key=…&Policy=…&…&success_action_status=200".
            return string.Format("{0}?{1}", Host, string.Join("&", parameters));
        }

        /// <summary>
        /// Adds the header "OSS &lt;AccessId&gt;:&lt;Signature&gt;" with both values unencoded; the
        /// caller supplies the request to sign.
        /// </summary>
        internal void FillSignature(System.Net.WebRequest request) { request.Headers.Add("Authorization", string.Format("OSS {0}:{1}", AccessId, Signature)); }
    }
}
