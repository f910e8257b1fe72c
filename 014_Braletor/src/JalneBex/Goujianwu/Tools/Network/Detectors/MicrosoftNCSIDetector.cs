/*
 * Groups two internet connectivity checks against Microsoft NCSI endpoints under one
 * multi-detector. One fetches a text file and expects a fixed reply, and the other resolves a host
 * and expects a fixed address.
 */
namespace Braletor.JalneBex.Goujianwu.Tools.Network.Detectors
{
    public class MicrosoftNCSIDetector : NetworkMultiDetector
    {
        private const string NCSIRequestUrl = "http://www.msftncsi.com/ncsi.txt";
        private const string NCSIRequestResult = "Microsoft NCSI";
        private const string NCSIDns = "dns.msftncsi.com";
        private const string NCSIDnsIpAddress = "131.107.255.255";

        public MicrosoftNCSIDetector()
        {
            InsertDetector(new NetworkRequestingDataDetector(NCSIRequestUrl, NCSIRequestResult));
            InsertDetector(new NetworkDNSDetector(NCSIDns, NCSIDnsIpAddress));
        }
    }
}
