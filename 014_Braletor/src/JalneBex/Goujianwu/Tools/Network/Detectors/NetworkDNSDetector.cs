/*
 * Resolves a host name through DNS and returns its addresses as text. The base constructor also
 * receives the expected IP.
 */
using System.Linq;
using System.Net;

namespace Braletor.JalneBex.Goujianwu.Tools.Network.Detectors
{
    public class NetworkDNSDetector : NetworkVerifyingDetector
    {
        public NetworkDNSDetector(string address, string verifyIP)
            : base(address, verifyIP)
        {
        }

        protected override object[] Detect()
        {
            // Any lookup failure, such as an unresolvable name, is caught and yields an empty
            // array instead of an exception.
            try
            {
                // Each resolved IPAddress becomes its string form, and Cast<object> widens those
                // strings to fit the object[] return type.
                return
                    Dns.GetHostEntry(SearchObject.ToString())
                        .AddressList.Select(address => address.ToString())
                        .Cast<object>()
                        .ToArray();
            }
            catch
            {
                // return-empty list.
                return new object[] { };
            }
        }
    }
}
