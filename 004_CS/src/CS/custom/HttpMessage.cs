/*
 * Represents one HTTP command: SendRequest starts it on the interface's WebClient, and OnCompleted
 * turns the finished operation into a callback on the Dispatcher. The request kind follows from
 * the constructor arguments: post data means a POST upload, a byte callback means a data download,
 * and otherwise it is a string download. Each outcome is reported under uniqueID to the optional
 * performance monitor, and ProcessingCompleted is set at the end of OnCompleted so the waiting
 * ProcessMsg can continue.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace CommonCS
{
    public class HttpMessage : UserWorkMsg
    {
        /// <summary>
        /// Source of uniqueID; in the default unchecked context the uint counter wraps to 0 after
        /// its maximum.
        /// </summary>
        public static uint NextUniqueID = 0;
        private UInt32 uniqueID;
        public ManualResetEventSlim ProcessingCompleted = null;
        public Exception Error = null;
        public readonly string Command;
        private HttpPerformanceMonitor performanceMonitor = null;
        readonly private byte[] postData;
        readonly private Action<string> onStringReceived = null;
        readonly private Action<byte[]> onDataReceived = null;
        readonly private Action notifyException = null;

        private byte[] responseData = null;
        private string responseString = null;
        private string baseAddress;

        public HttpMessage(string command_, byte[] postData_, Action<string> onStringReceived_,  Action<byte[]> onDataReceived_, Action notifyException_)
        {
            Command = command_;
            postData = postData_;
            onStringReceived = onStringReceived_;
            onDataReceived = onDataReceived_;
            notifyException = notifyException_;
            uniqueID = NextUniqueID++;
        }

        public void SendRequest(HttpInterface iface)
        {
            WebClient client = iface.Client;
            performanceMonitor = iface.PerformanceMonitor;
            if (performanceMonitor != null)
                performanceMonitor.StartRequest(iface.Description, uniqueID, Command);

            // A fresh event for each send; ProcessMsg waits on it and OnCompleted sets it.
            ProcessingCompleted = new ManualResetEventSlim();
            // The command goes in the query string of a path relative to BaseAddress: "status"
            // becomes "cmd?status", or "cmd_post?status" when post data is present.
            string requestString = (postData != null ? "cmd_post" : "cmd") + "?" + Command;
            var requestUri = new Uri(requestString, UriKind.Relative);
            lock (client)
            {
                // The address in use is saved so OnCompleted can tell whether the server changed
                // while this request ran.
                baseAddress = client.BaseAddress;
                if (postData != null)
                    client.UploadDataAsync(requestUri, "POST", postData, this);
                else if (onDataReceived != null)
                    client.DownloadDataAsync(requestUri, this);
                else
                    client.DownloadStringAsync(requestUri, this);
            }
        }

        public void OnCompleted(WebClient client, AsyncCompletedEventArgs args, Dispatcher dispatcher)
        {
            try
            {
                string currentBaseAddress;
                lock (client) currentBaseAddress = client.BaseAddress;
                // A request sent to a server that has since been replaced is handled like a
                // cancellation.
                if (args.Cancelled || baseAddress != currentBaseAddress)
                {
                    if (performanceMonitor != null)
                        performanceMonitor.RecordCancellation(uniqueID);
                    if (notifyException != null && dispatcher != null)
                    {
                        if (performanceMonitor != null)
                            performanceMonitor.RecordException(uniqueID);
                        dispatcher.BeginInvoke(DispatcherPriority.Normal, notifyException);
                    }
                    return;
                }

                if (args.Error != null)
                {
                    if (performanceMonitor != null)
                        performanceMonitor.RecordError(uniqueID);
                    // Stored so ProcessMsg rethrows it after its wait.
                    Error = args.Error;
                    if (notifyException != null && dispatcher != null)
                    {
                        if (performanceMonitor != null)
                            performanceMonitor.RecordException(uniqueID);
                        dispatcher.BeginInvoke(DispatcherPriority.Normal, notifyException);
                    }
                    return;
                }

                // Only one of the two response fields is filled, depending on which async call
                // produced args.
                if (args is DownloadStringCompletedEventArgs)
                    responseString = (args as DownloadStringCompletedEventArgs).Result;
                else if (args is DownloadDataCompletedEventArgs)
                    responseData = (args as DownloadDataCompletedEventArgs).Result;
                else if (args is UploadDataCompletedEventArgs)
                    responseData = (args as UploadDataCompletedEventArgs).Result;

                if (responseData == null && responseString == null)
                {
                    if (notifyException != null && dispatcher != null)
                    {
                        if (performanceMonitor != null)
                            performanceMonitor.RecordException(uniqueID);
                        dispatcher.BeginInvoke(DispatcherPriority.Normal, notifyException);
                    }
                    return;
                }

                Action cb = null;
                if (responseData != null && onDataReceived != null)
                    cb = () => { onDataReceived(responseData); };
                else if (onStringReceived != null)
                {
                    // A POST returns bytes, so a string callback gets them decoded as UTF-8.
                    if (responseData != null && postData != null)
                        cb = () => { if (onStringReceived != null) onStringReceived(Encoding.UTF8.GetString(responseData)); };
                    else if (responseString != null)
                        cb = () => { onStringReceived(responseString); };
                }

                // When no callback fits the response, notifyException is called instead.
                if (cb != null && dispatcher != null)
                {
                    if (performanceMonitor != null)
                        performanceMonitor.RecordReceived(uniqueID);
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, cb);
                }
                else if (notifyException != null && dispatcher != null)
                {
                    if (performanceMonitor != null)
                        performanceMonitor.RecordException(uniqueID);
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, notifyException);
                }
            }
            catch (Exception)
            {
                if (notifyException != null && dispatcher != null)
                {
                    if (performanceMonitor != null)
                        performanceMonitor.RecordException(uniqueID);
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, notifyException);
                }
                // Rethrown after the failure notice has been queued.
                throw;
            }
            finally
            {
                // Set on every path, including early returns and rethrows, which releases the wait
                // in ProcessMsg.
                ProcessingCompleted.Set();
            }
        }
    }
}
