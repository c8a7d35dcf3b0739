/*
 * Sends queued HTTP commands to one host and port through a single WebClient and hands the results
 * back on a WPF Dispatcher. The Add methods wrap a command in an HttpMessage and queue it with
 * AddMsg. ProcessMsg takes one message, starts its request and blocks until the message signals
 * completion or a stop is requested. All three WebClient completion events arrive at OnCompleted,
 * which passes each one to the HttpMessage carried in UserState, and after each handled message
 * the connection state is reported through setConnectionStatus on the dispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace CommonCS
{
    public class HttpInterface : MessageProcessor
    {
        private readonly WebClient client;
        /// <summary>
        /// Seeded from a new Guid's hash; used only by CreateUserToken.
        /// </summary>
        static readonly Random random = new Random(System.Guid.NewGuid().GetHashCode());
        private readonly Action<bool> setConnectionStatus = null;
        private readonly Dispatcher dispatcher = null;
        public HttpPerformanceMonitor PerformanceMonitor { get; set; }

        public HttpInterface(Dispatcher dispatcher_, Action<bool> setConnectionStatus_, string host, uint port, string description = null)
        {
            if (description != null)
                Description = description;

            client = new NoKeepAlivesWebClient();
            client.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);
            client.Encoding = Encoding.UTF8;
            client.Proxy = null;      // don't use proxy
            // The header value is read at this point, so a later CreateUserToken call does not
            // change this client's clientId.
            client.Headers.Add("clientId", UserToken);
            // All three async operations share OnCompleted; the HttpMessage passed as user state
            // identifies the request.
            client.UploadDataCompleted += new UploadDataCompletedEventHandler(OnCompleted);
            client.DownloadDataCompleted += new DownloadDataCompletedEventHandler(OnCompleted);
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(OnCompleted);

            dispatcher = dispatcher_;
            setConnectionStatus = setConnectionStatus_;
            SetNewServer(host, port);
            ThreadStart();
        }

        public bool Any(Func<string, bool> condition)
        {
            // True if the command now being processed, or the command of any queued HttpMessage,
            // meets condition; queue entries of other types never match.
            return (!CommandInProcess.IsNullOrEmpty() && condition(CommandInProcess)) || msgQueue.Any(o => (o as HttpMessage) != null ? condition((o as HttpMessage).Command) : false);
        }

        public void AddMsgString(string cmd, Action<string> onStringReceived, Action notifyException = null)
        {
            AddMsg(new HttpMessage(cmd, null, onStringReceived, null, notifyException));
        }

        public Task<string> AddMsgStringAsync(string cmd)
        {
            var tcs = new TaskCompletionSource<string>();
            // A failure completes the task with null rather than faulting it, and TrySetResult
            // ignores any second completion.
            AddMsgString(cmd, stringResult => tcs.TrySetResult(stringResult),
                              () => tcs.TrySetResult(null));
            return tcs.Task;
        }

        public void AddMsgData(string cmd, Action<byte[]> onDataReceived, Action notifyException = null)
        {
            AddMsg(new HttpMessage(cmd, null, null, onDataReceived, notifyException));
        }

        public Task<byte[]> AddMsgDataAsync(string cmd)
        {
            var tcs = new TaskCompletionSource<byte[]>();
            AddMsgData(cmd, byteArrayResponse => tcs.TrySetResult(byteArrayResponse),
                              () => tcs.TrySetResult(null));
            return tcs.Task;
        }

        public void AddPostMsgString(string cmd, byte[] postData, Action<string> onStringReceived, Action notifyException = null)
        {
            AddMsg(new HttpMessage(cmd, postData, onStringReceived, null, notifyException));
        }

        public Task<string> AddPostMsgStringAsync(string cmd, byte[] postData)
        {
            var tcs = new TaskCompletionSource<string>();
            AddMsg(new HttpMessage(
                                cmd, 
                                postData,
                                stringResponse => tcs.TrySetResult(stringResponse),
                                null,
                                    () => tcs.TrySetResult(null)));
            return tcs.Task;
        }

        public void AddPostMsgData(string cmd, byte[] postData, Action<byte[]> onDataReceived, Action notifyException = null)
        {
            AddMsg(new HttpMessage(cmd, postData, null, onDataReceived, notifyException));
        }

        public Task<byte[]> AddPostMsgDataAsync(string cmd, byte[] postData)
        {
            var tcs = new TaskCompletionSource<byte[]>();
            AddMsg(new HttpMessage(
                                cmd, 
                                postData,
                                null,
                                byteArrayResponse => tcs.TrySetResult(byteArrayResponse),
                                () => tcs.TrySetResult(null)));
            return tcs.Task;
        }

        public static void CreateUserToken()
        {
            // Four random values are cut to 16 bits and each is written as 4 uppercase hex digits,
            // giving a 16-character token; for example, 0x00AF, 0x1234, 0xBEEF and 0x0001 become
            // "00AF1234BEEF0001".
            UserToken = Enumerable.Range(0, 4).Select(i =>
            {
                return (UInt16)random.Next();
            }).ToList().Aggregate("", (s, i2) =>
            {
                return s + i2.ToString("X4", CultureInfo.InvariantCulture);
            });
        }

        public void CancelAsync()
        {
            client.CancelAsync();
        }

        private string CommandInProcess { get; set; }
        public bool IsProcessing() { return !CommandInProcess.IsNullOrEmpty(); }
        protected override void ProcessMsg(object msg_)
        {
            HttpMessage msg = msg_ as HttpMessage;
            if (msg == null) return;
            bool connected = true;
            try
            {
                var sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                CommandInProcess = msg.Command;
                msg.SendRequest(this);
                // Index 0 means a stop was requested, so the in-flight request is cancelled. Index
                // 1 means the message finished, and any stored error is rethrown so the handlers
                // below classify it.
                switch (WaitHandle.WaitAny(new WaitHandle[] { EvThreadStopRequested.WaitHandle, msg.ProcessingCompleted.WaitHandle }))
                {
                    case 0: CancelAsync(); break;
                    case 1: if (msg.Error != null) throw msg.Error; break;
                }
            }
            catch (WebException e)
            {
                // Cancelled requests return here, so no connection status is reported for them.
                if (e.Status == WebExceptionStatus.RequestCanceled) return;
                // A failure with no response at all is treated as a lost connection; a response
                // carrying an error status means the server was reached.
                if (e.Response == null)
                {
                    connected = false;
                    log(msg.Command + " disconnection: " + e.Message);
                }
                else
                {
                    log(msg.Command + " exception: " + e.Message);
                }
            }
            catch (System.Exception e)
            {
                log(msg.Command + " exception: " + e.Message);
            }
            finally
            {
                // Cleared in every case, so IsProcessing and Any stop seeing this command.
                CommandInProcess = null;
            }
            // Status is pushed through the dispatcher only when both the dispatcher and the
            // callback were supplied.
            if (setConnectionStatus != null && dispatcher != null)
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { setConnectionStatus(connected); }));
        }
        private void SetNewServer(string host, uint port)
        {
            lock (client)
                client.BaseAddress = "http://" + host + ":" + port;
        }

        private void OnCompleted(object sender, AsyncCompletedEventArgs args)
        {
            HttpMessage msg = args.UserState as HttpMessage;
            // ProcessingCompleted is null until SendRequest runs, so events for messages that were
            // never sent are ignored.
            if (msg == null || msg.ProcessingCompleted == null)
                return;
            msg.OnCompleted(client, args, dispatcher);
        }

        private static string UserToken { get; set; }

        /// <summary>
        /// Gets the HTTP client.
        /// </summary>
        /// <value>The client.</value>
        public WebClient Client { get { return client; } }

        private void log(string s)
        {
            cu.log("HTTPClient", s);
        }
    }
}
