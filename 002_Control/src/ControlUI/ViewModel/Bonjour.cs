/*
 * Finds PelvebexControl hosts on the network through Bonjour and passes their short host names to
 * two caller callbacks. Start checks the daemon, then browses "_http._tcp" services, with
 * DispatcherPatcher sending browser callbacks through the given WPF Dispatcher; matching services
 * are resolved before being reported as added, while removals are reported directly.
 */
using System;
using System.Windows.Threading;
using CommonCS;
using ZeroconfService;    // Bonjour

namespace Control.ViewModel
{
	/// <summary>
	/// Adapts a WPF Dispatcher to ISynchronizeInvoke; only synchronous Invoke is supported, and
	/// InvokeRequired reports false.
	/// </summary>
	public class DispatcherPatcher : System.ComponentModel.ISynchronizeInvoke
	{
		private readonly Dispatcher dispatcher;

		public DispatcherPatcher(Dispatcher dispatcher_)
		{
			dispatcher = dispatcher_;
		}

		public IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			throw new NotSupportedException();
		}

		public object EndInvoke(IAsyncResult result)
		{
			throw new NotSupportedException();
		}

		public object Invoke(Delegate method, object[] args)
		{
			return dispatcher.Invoke(method, args);
		}

		public bool InvokeRequired
		{
			get { return false; }
		}
	}

	public class Bonjour : IDisposable
	{
		readonly NetServiceBrowser nsBrowser = new NetServiceBrowser();
		private Action<string> onAdded;
		private Action<string> onRemoved;

		public void Start(Dispatcher dispatcher,  Action<string> OnAdded, Action<string> OnRemoved)
		{
			onAdded = OnAdded;
			onRemoved = OnRemoved;

			// Verify that Bonjour is installed
			try
			{
				cu.log("Init", "Bonjour Version: " +
					DNSService.DaemonVersion);
			}
			catch(Exception e)
			{
				string msg = (e is DNSServiceException ? "Bonjour is not installed" : e.Message);
				cu.log("Error", msg);
				// Returning here leaves the browser unsubscribed and not searching, so neither
				// callback ever runs.
				return;
			}

			nsBrowser.InvokeableObject = new DispatcherPatcher(dispatcher);

			nsBrowser.DidFindService += DidFindService;
			nsBrowser.DidRemoveService += DidRemoveService;
			nsBrowser.SearchForService("_http._tcp", "");
		}

		// Processes the NetService objects after they are resolved
		private void OnResolveService(NetService service)
		{
			if (service == null || service.Addresses == null || service.Addresses.Count == 0)
				return;
			if (onAdded == null)
				return;
			// Every "local" and then every dot is removed, so "box1.local." becomes "box1".
			onAdded(
				service.HostName
				.Replace("local", "")
				.Replace(".", "")
				);
		}

		// Processes the NetService that was removed
		private void DidRemoveService(NetServiceBrowser browser, ZeroconfService.NetService service, bool moreComing)
		{
			if (service == null || service.Addresses == null || service.Addresses.Count == 0)
				return;
			if (onRemoved == null)
				return;
			onRemoved(
				service.HostName
				.Replace("local", "")
				.Replace(".", "")
				);
			// Disposed only after HostName has been read and passed on above.
			service.Dispose();
		}

		// Processes the NetServices that are found
		private void DidFindService(NetServiceBrowser browser, NetService service, bool moreComing)
		{
			// Make sure the service name is "PelvebexControl"
			if (!service.Name.Contains("PelvebexControl"))
				return;

			// The resolution result arrives in OnResolveService, which reports the host only if
			// addresses were found.
			service.DidResolveService += OnResolveService;
			service.StartMonitoring();
			service.ResolveWithTimeout(5);
		}

		public void Dispose()
		{
			nsBrowser.Dispose();
		}
	}
}
