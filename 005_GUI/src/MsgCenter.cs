using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace CanController
{
    /// <summary>
    /// Publisher/subscriber Message Center
    /// </summary>
    public class MsgCenter
    {
        /// <summary>
        /// Maps a boxed int slot number to its AsyncQueue, so each slot has exactly one queue and
        /// one callback.
        /// </summary>
        public System.Collections.Hashtable MailSlots = new System.Collections.Hashtable();
        public MsgCenter()
        {
        }

        /// <summary>
        /// Tear down a subscriber mailslot created with AddMailSlot.
        /// </summary>
        public void RemoveMailSlot(int slotnum)
        {
            if (MailSlots.ContainsKey(slotnum))
            {
                MailSlots.Remove(slotnum);
            }
        }

        /// <summary>
        /// Create a subscriber mailslot to receive published messages asynchronously. Identified by
        /// an integer key. Pass a call-back function to receive notification when a message has arrived.
        /// </summary>
        public void AddMailSlot(int slotnum, System.EventHandler callback)
        {
            AsyncQueue msgQueue = new AsyncQueue();
            msgQueue.GotDataEventHandler += callback;
            // Adding an existing slot replaces its queue, which drops any unread messages and the
            // earlier callback.
            if (MailSlots.ContainsKey(slotnum))
            {
                MailSlots.Remove(slotnum);
            }
            MailSlots.Add(slotnum, msgQueue);
        }

        /// <summary>
        /// Publish a message to all subscribers listening on the MailSlot key
        /// </summary>
        public void MailMsg(object obj, int slot)
        {
            if (MailSlots.ContainsKey(slot))
            {
                ((AsyncQueue)MailSlots[slot]).SendMsg(obj);
            }
            else
            {
                // A message sent to an unknown slot is discarded after this console line.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendFormat("ERROR: mail slot {0} does not exist", slot);
                System.Console.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Get a published message from a subscriber mailslot identified by key 'slot'.
        /// </summary>
        public object GetMail(int slot)
        {
            // The slot must already exist, because this method does not check the key the way
            // MailMsg does.
            return ((AsyncQueue)MailSlots[slot]).RcvMsg();
        }

        /// <summary>
        /// Polls every 10 ms with no timeout, so the caller blocks until the slot's queue is
        /// drained.
        /// </summary>
        public void WaitUntilSlotEmpty(int slot)
        {
            while (((AsyncQueue)MailSlots[slot]).IsEmpty() == false)
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Empty all subscriber mailslots.
        /// </summary>
        public void PurgeAllMail()
        {
            // Only the queued messages are removed; the slots and their callbacks stay registered.
            foreach (AsyncQueue msg_queue in MailSlots.Values)
            {
                msg_queue.EmptyQueue();
            }
        }
    }
}
