/*
 * Tests HttpInterface's GET and POST commands, its connection-status callback and
 * HttpPerformanceMonitor against a local HttpListener. Each test instance starts a background
 * thread that runs a WPF Dispatcher loop, and the tests check that reply callbacks arrive on that
 * thread. Serve answers each request with a function the test supplies and queues the request in
 * requests after replying, while the status callback feeds statuses. The helpers block on these
 * queues for at most 10 s. Dispose stops the listener and ends the dispatcher loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using CommonCS;
using Xunit;

namespace Tests.CommonCS
{
    /// <summary>
    /// HttpInterface against an HttpListener that the test runs on a free 127.0.0.1 port, with the replies handed to a
    /// Dispatcher that runs on its own thread, as in the programs that use the library.
    /// </summary>
    public class HttpInterfaceTests : IDisposable
    {
        class Request
        {
            public string Method, PathAndQuery, ClientId;
            public byte[] Body;
        }

        readonly Dispatcher dispatcher;
        /// <summary>
        /// The dispatcher thread pushes this frame, and Dispose clears its Continue flag so that
        /// the thread's PushFrame returns.
        /// </summary>
        DispatcherFrame frame;
        readonly HttpListener listener = new HttpListener();
        readonly BlockingCollection<Request> requests = new BlockingCollection<Request>();
        readonly BlockingCollection<bool> statuses = new BlockingCollection<bool>();
        readonly uint port = FreePort();

        public HttpInterfaceTests()
        {
            var ready = new ManualResetEventSlim();
            Dispatcher d = null;
            // Dispatcher.CurrentDispatcher creates the dispatcher for this new thread. Both it and
            // frame are assigned before ready is set, so the constructor never reads them unset.
            // PushFrame then blocks and processes queued work until the frame ends.
            new Thread(() => { d = Dispatcher.CurrentDispatcher; frame = new DispatcherFrame(); ready.Set(); Dispatcher.PushFrame(frame); }) { IsBackground = true }.Start();
            ready.Wait();
            dispatcher = d;
            HttpInterface.CreateUserToken();
        }

        internal static uint FreePort()
        {
            // Binding to port 0 lets the OS pick a free loopback port, which is read back and
            // released so that HttpListener can take it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return (uint)port;
        }

        void Serve(Func<Request, byte[]> reply)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose stops the listener, and that ends this
                    // thread.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; } // the test stopped the listener
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    var request = new Request
                    {
                        Method = context.Request.HttpMethod,
                        PathAndQuery = context.Request.Url.PathAndQuery,
                        ClientId = context.Request.Headers["clientId"],
                        Body = body.ToArray(),
                    };
                    byte[] bytes = reply(request);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                    // The request is added only after the response is closed, so a test's
                    // requests.Take() blocks until the server has fully answered.
                    requests.Add(request);
                }
            }) { IsBackground = true }.Start();
        }

        HttpInterface NewInterface()
        {
            return new HttpInterface(dispatcher, ok => statuses.Add(ok), "127.0.0.1", port, "test interface");
        }

        T OnDispatcher<T>(Action<Action<T>> send)
        {
            var result = new BlockingCollection<Tuple<T, bool>>();
            // The callback records the value and whether it ran on the dispatcher thread;
            // CheckAccess is true only on that thread.
            send(value => result.Add(Tuple.Create(value, dispatcher.CheckAccess())));
            Tuple<T, bool> received;
            Assert.True(result.TryTake(out received, 10000), "no reply");
            Assert.True(received.Item2, "reply not on the dispatcher's thread");
            return received.Item1;
        }

        bool NextStatus()
        {
            bool status;
            Assert.True(statuses.TryTake(out status, 10000), "no connection status");
            return status;
        }

        [Fact]
        public void GetCommandSendsClientIdAndHandsStringReplyAndStatusToDispatcherAndTimesIt()
        {
            Serve(request => Encoding.UTF8.GetBytes("{\"ErrorCode\":\"0\"}"));
            var iface = NewInterface();
            var monitor = new HttpPerformanceMonitor();
            iface.PerformanceMonitor = monitor;

            // The command string is sent unchanged as the query after /cmd?.
            string reply = OnDispatcher<string>(cb => iface.AddMsgString("Login&username=&serverid=7", cb));

            Assert.Equal("{\"ErrorCode\":\"0\"}", reply);
            Request request = requests.Take();
            Assert.Equal("GET", request.Method);
            Assert.Equal("/cmd?Login&username=&serverid=7", request.PathAndQuery);
            // Only the header's form is checked: 16 uppercase hex digits.
            Assert.Matches("^[0-9A-F]{16}$", request.ClientId);
            Assert.True(NextStatus());

            // The test creates the folder and then reads LogSummary's output file from it.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ULSDAT");
            Directory.CreateDirectory(folder);
            monitor.LogSummary();
            string summary = File.ReadAllText(Path.Combine(folder, "http-client-statistics.txt"));
            Assert.Contains("    test interface", summary);
            // The command is logged by its name before the first '&', under the interface name
            // indented four spaces.
            Assert.Contains("    Login" + Environment.NewLine + "        Requests : 1", summary);
            Assert.Contains("Responses : 1", summary);
            iface.RequestStop();

            // requests of several threads at once, each answered twice together
            Parallel.For(0, 20000, i =>
            {
                // i % 4 spreads the 20000 requests over four thread names, 5000 each, with unique
                // ids i + 100 and fifty command names. Each id is then reported received twice at
                // the same time.
                monitor.StartRequest("thread " + i % 4, (uint)i + 100, "Command" + i % 50);
                Parallel.Invoke(() => monitor.RecordReceived((uint)i + 100), () => monitor.RecordReceived((uint)i + 100));
            });
            monitor.LogSummary();
            summary = File.ReadAllText(Path.Combine(folder, "http-client-statistics.txt"));
            // Each thread name must show 5000 requests and 5000 responses, so the second
            // concurrent RecordReceived for an id must not be counted again.
            for (int thread = 0; thread < 4; thread++)
                Assert.Matches("thread " + thread + @"\s+Requests : 5000\s+Average time : \d+\s+Min time : \d+\s+Max time : \d+\s+Responses : 5000\s", summary);
        }

        [Fact]
        public void PostCommandSendsBodyAndHandsByteReplyToDispatcher()
        {
            // Echoing the body reversed shows that the reply bytes come from the server and not
            // from the request buffer.
            Serve(request => request.Body.Reverse().ToArray());
            var iface = NewInterface();

            byte[] reply = OnDispatcher<byte[]>(cb => iface.AddPostMsgData("USB_DebugCommand", new byte[] { 1, 2, 3 }, cb));

            Assert.Equal(new byte[] { 3, 2, 1 }, reply);
            Request request = requests.Take();
            Assert.Equal("POST", request.Method);
            // POST commands go to /cmd_post?, with the name as the query and the data as the body.
            Assert.Equal("/cmd_post?USB_DebugCommand", request.PathAndQuery);
            Assert.Equal(new byte[] { 1, 2, 3 }, request.Body);
            Assert.True(NextStatus());
            iface.RequestStop();
        }

        [Fact]
        public async Task RefusedConnectionGivesNullReplyAndDisconnectedStatus()
        {
            // Serve is not called, so nothing listens on the port and the connection is refused.
            var iface = NewInterface();

            var reply = iface.AddMsgStringAsync("GetProtocolVersion");

            // WhenAny with a 10 s delay makes the test fail instead of hang if the reply never
            // completes.
            Assert.Same(reply, await Task.WhenAny(reply, Task.Delay(10000)));
            Assert.Null(await reply);
            Assert.False(NextStatus());
            iface.RequestStop();
        }

        public void Dispose()
        {
            // The refused-connection test never starts the listener.
            if (listener.IsListening)
                listener.Stop();
            // The call runs on the dispatcher thread so that frame.Continue is cleared there,
            // which lets PushFrame return and the thread finish.
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false));
        }
    }
}
