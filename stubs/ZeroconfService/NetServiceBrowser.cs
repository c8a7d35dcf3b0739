// Stand-in for ZeroconfService's NetServiceBrowser and NetService (ZeroconfService is not served by any registry):
// the members Control's Bonjour calls. With no multicast DNS here, a search finds no service, so DidFindService and
// DidRemoveService are never raised and no NetService is ever made or resolved.
using System;
using System.Collections;
using System.ComponentModel;

namespace ZeroconfService
{
    public delegate void NetServiceBrowserServiceFound(NetServiceBrowser browser, NetService service, bool moreComing);

    public delegate void NetServiceBrowserServiceRemoved(NetServiceBrowser browser, NetService service, bool moreComing);

    public delegate void NetServiceResolved(NetService service);

    public class NetServiceBrowser : IDisposable
    {
        /// <summary>Where the events would be raised (the caller's dispatcher).</summary>
        public ISynchronizeInvoke InvokeableObject { get; set; }

        public event NetServiceBrowserServiceFound DidFindService;
        public event NetServiceBrowserServiceRemoved DidRemoveService;

        /// <summary>Browses for services of that type ("_http._tcp") in that domain ("" for the local one): none here.</summary>
        public void SearchForService(string type, string domain)
        {
        }

        public void Dispose()
        {
        }
    }

    public class NetService : IDisposable
    {
        public string Name { get; }
        public string HostName { get; }

        /// <summary>The resolved addresses (IPEndPoints).</summary>
        public IList Addresses { get; }

        public event NetServiceResolved DidResolveService;

        public void StartMonitoring()
        {
        }

        /// <summary>Resolves the service's host and addresses within that many seconds.</summary>
        public void ResolveWithTimeout(int seconds)
        {
        }

        public void Dispose()
        {
        }
    }
}
