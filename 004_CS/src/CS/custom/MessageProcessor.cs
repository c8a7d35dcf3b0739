/*
 * Runs a subclass's message handling on one background thread. Any thread can queue UserWorkMsg
 * objects with AddMsg. The worker starts only when the subclass calls ThreadStart, and each time
 * it is woken it drains the queue in order through ProcessMsg. Setting the shared stop event ends
 * the worker, and messages still queued stay there unprocessed unless ClearQueue drops them.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace CommonCS
{
    public class UserWorkMsg
    {
    }

    /// <summary>
    /// One worker thread that hands the queued messages, first in first out, to ProcessMsg until a stop is requested.
    /// </summary>
    public abstract class MessageProcessor : IDisposable
    {
        protected readonly ConcurrentQueue<UserWorkMsg> msgQueue = new ConcurrentQueue<UserWorkMsg>();
        protected readonly ManualResetEventSlim EvThreadStopRequested = new ManualResetEventSlim();
        private readonly AutoResetEvent evMsgAdded = new AutoResetEvent(false);
        private Thread thread;
        private ThreadPriority priority = ThreadPriority.Normal;

        public string Description { get; set; }

        public ThreadPriority Priority
        {
            get { return priority; }
            set
            {
                priority = value;
                if (thread != null)
                    thread.Priority = value;
            }
        }

        /// <summary>Whether the worker thread is started and no stop is requested.</summary>
        public bool Running => thread != null && !EvThreadStopRequested.IsSet;

        protected abstract void ProcessMsg(object msg);

        protected void ThreadStart()
        {
            // A priority set before this call is given to the thread as it is created; later
            // changes go through the Priority setter.
            thread = new Thread(Run) { IsBackground = true, Name = Description, Priority = priority };
            thread.Start();
        }

        private void Run()
        {
            // WaitAny returns the lowest index among the signalled handles, so when a stop and a
            // new message are both pending, the stop wins and the loop ends.
            while (WaitHandle.WaitAny(new WaitHandle[] { EvThreadStopRequested.WaitHandle, evMsgAdded }) == 1)
            {
                UserWorkMsg msg;
                // The auto-reset event can fold several AddMsg calls into one wake-up, so the
                // whole queue is drained here. The stop is checked before each message, so a stop
                // leaves the rest queued.
                while (!EvThreadStopRequested.IsSet && msgQueue.TryDequeue(out msg))
                    ProcessMsg(msg);
            }
        }

        public void AddMsg(UserWorkMsg msg)
        {
            // The message is enqueued before the signal, so the woken worker finds it.
            msgQueue.Enqueue(msg);
            evMsgAdded.Set();
        }

        public bool HasMessages()
        {
            return !msgQueue.IsEmpty;
        }

        public void ClearQueue()
        {
            UserWorkMsg msg;
            while (msgQueue.TryDequeue(out msg))
            {
            }
        }

        public void RequestStop()
        {
            EvThreadStopRequested.Set();
        }

        public void Dispose()
        {
            RequestStop();
        }
    }
}
