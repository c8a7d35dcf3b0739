// Stand-in for ZeroconfService's DNSService and DNSServiceException (ZeroconfService is not served by any registry).
// The real DaemonVersion asks the Bonjour daemon for its version and throws DNSServiceException when no daemon is
// running; this stand-in has no daemon behind it, so it always throws, and Control's Bonjour logs "Bonjour is not
// installed" and browses nothing: the client then works with the server of its settings.
using System;

namespace ZeroconfService
{
    public static class DNSService
    {
        public static Version DaemonVersion
        {
            get { throw new DNSServiceException("No multicast DNS (Bonjour) daemon is running"); }
        }
    }

    public class DNSServiceException : Exception
    {
        public DNSServiceException(string message) : base(message)
        {
        }
    }
}
