/*
 * Keeps undo and redo lists of T values; the current value itself is held by the caller and passed
 * in. New values are applied through the setWithoutUndo callback. After every change NotifyAll
 * raises change events, so bindings to IsUndoEnabled and IsRedoEnabled refresh.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GalaSoft.MvvmLight;

namespace CommonCS
{
    public class UndoRedo<T> : ViewModelBaseNotifyAll
    {
        /// <summary>
        /// Both lists are created lazily, and null counts as empty.
        /// </summary>
        private LinkedList<T> UndoBuffer;
        private LinkedList<T> RedoBuffer;

        public bool IsUndoEnabled
        {
            get
            {
                return ((UndoBuffer != null) && UndoBuffer.Any());
            }
        }

        public bool IsRedoEnabled
        {
            get
            {
                return ((RedoBuffer != null) && RedoBuffer.Any());
            }
        }

        private readonly Action<T> setWithoutUndo;
        private readonly int maxSize = 32;

        public UndoRedo(Action<T> setWithoutUndo_, int maxSize_)
        {
            setWithoutUndo = setWithoutUndo_;
            maxSize = maxSize_;
        }

        /// <summary>
        /// The list is passed by ref so a lazily created list is stored back into the field. The
        /// size check runs before adding, so a list can hold maxSize + 1 items: with maxSize 32, a
        /// count of 33 drops one and adds one, staying at 33.
        /// </summary>
        private void AddToBuffer(T t, ref LinkedList<T> buffer)
        {
            if (buffer == null)
            {
                buffer = new LinkedList<T>();
            }
            if (buffer.Count > maxSize)
            {
                buffer.RemoveFirst();
            }
            buffer.AddLast(t);
        }

        private readonly Stopwatch sinceLastChange = new Stopwatch();

        /// <summary>
        /// Any new value clears the redo list.
        /// </summary>
        public void Set(T oldValue, T newValue) // set value and put old value to undo buffer
        {
            // Within 100 ms of the previous Set, no new undo entry is pushed, so a burst of rapid
            // changes undoes back to the value before the burst.
            if (IsUndoEnabled &&
                (sinceLastChange.ElapsedMilliseconds < 100))
                // repeated changes without delay must be merges into single undo entry
                // i.e. do not put every single incremental 
            // step of resizing the window to a separate undo entry
            {
                // the entry keeps the value from before the first step
            }
            else
            {
                AddToBuffer(oldValue, ref UndoBuffer);
            }
            sinceLastChange.Restart();

            RedoBuffer = null;
            setWithoutUndo(newValue);
            NotifyAll();
        }

        /// <summary>
        /// Moves the latest undo value out, saves the caller's current value for redo, then applies
        /// the undo value.
        /// </summary>
        public void Undo(T currentValue)
        {
            if (!IsUndoEnabled)
            {
                return;
            }
            T t = UndoBuffer.Last();
            UndoBuffer.RemoveLast();
            AddToBuffer(currentValue, ref RedoBuffer);
            setWithoutUndo(t);
            NotifyAll();
        }

        /// <summary>
        /// Mirror of Undo: the redo value is applied and the current value goes back onto the undo
        /// list.
        /// </summary>
        public void Redo(T currentValue)
        {
            if (!IsRedoEnabled)
            {
                return;
            }
            T t = RedoBuffer.Last();
            RedoBuffer.RemoveLast();
            AddToBuffer(currentValue, ref UndoBuffer);
            setWithoutUndo(t);
            NotifyAll();
        }
    }


}
