using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace CanController
{
    /// <summary>
    /// Queue of messages shared between threads. Every SendMsg raises GotDataEventHandler so a
    /// subscriber can drain the queue with RcvMsg.
    /// </summary>
    public class AsyncQueue
    {
        private Queue dq = new Queue(1000);
        private Queue mySyncdQ;
        private EventHandler h;


        // Constructor
        public AsyncQueue()
        {
            // All access goes through this Synchronized wrapper so each call takes the queue's
            // lock. dq is never touched directly.
            mySyncdQ = Queue.Synchronized(dq);
        }

        // Posting something on the que
        public void SendMsg(object msg)
        {
            // Queuing the new message
            mySyncdQ.Enqueue(msg);

            // If someone has subscribed to the
            // GotDataEventHandler event raise it,
            // else throw an exception
            if (h != null)
            {
                // Raise the event
                h(this, null);
            }
            else
            {
                // The message is already enqueued at this point, so a caller that catches this
                // still leaves it in the queue.
                throw new Exception(
                "ERROR: Someone mailed a message, but no one is home.");
            }
        }

        // Method using the queue
        public object RcvMsg()
        {
            // Check if something has been posted on the
            // blackboard
            if (mySyncdQ.Count > 0)
            {
                // Read and return the next message
                return mySyncdQ.Dequeue();
            }
            else
            {
                // Null means "empty", so a null message posted with SendMsg can't be told apart
                // from an empty queue.
                return null;
            }
        }

        public bool IsEmpty()
        {
            // Check if something has been posted on the
            // blackboard
            if (mySyncdQ.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void EmptyQueue()
        {
            mySyncdQ.Clear();
        }


        // Raised whenever a message has been queued
        public event EventHandler GotDataEventHandler
        {
            add
            {
                //
                // Subscribe event
                //

                // Use the thread safe
                // Interlocked.CompareExchange method so
                // that if multiple threads attempt to
                // subscribe to the event at the same time,
                // they won't overwrite each other
                EventHandler current = h;
                EventHandler previous;
                do
                {
                    previous = current;
                    // Combining with a null previous gives just value. The loop retries if another
                    // thread changed h between the read and the CompareExchange.
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref h, combined, previous);
                } while (current != previous);
            }
            remove
            {
                //
                // Unsubscribe event
                //
                EventHandler current = h;
                EventHandler previous;
                do
                {
                    previous = current;
                    // Removing a handler that was never added leaves h unchanged. Removing the
                    // last one sets h to null, and SendMsg then throws.
                    EventHandler removed = (EventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref h, removed, previous);
                } while (current != previous);
            }
        }
    }
}
