/*
 * Lets a caller make many changes to an ObservableCollection without raising events, then tells
 * bound views once. The changes go straight into the inner Items list, which bypasses the
 * collection's own notifications. Disposing the wrapper raises them: a batch that only appended is
 * told as one Add per new item, and any Clear or actual removal makes it a single Reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace CommonCS
{
    /// <summary>
    /// An ObservableCollection whose changes can be made in a batch: the changes made through DelayNotifications()'s
    /// wrapper are told when the wrapper is disposed: items only appended as one Add each (the log follows new
    /// messages), any other batch as a single Reset.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public DelayedNotifications DelayNotifications()
        {
            return new DelayedNotifications(this);
        }

        public class DelayedNotifications : IDisposable
        {
            private readonly ObservableCollectionEx<T> collection;
            private readonly int countBefore;
            /// <summary>
            /// Stays true until something is cleared or removed. AddRange leaves it as it is, so
            /// Clear followed by AddRange still ends in a Reset.
            /// </summary>
            private bool onlyAppended = true;

            internal DelayedNotifications(ObservableCollectionEx<T> collection)
            {
                this.collection = collection;
                countBefore = collection.Count;
            }

            public void Clear()
            {
                onlyAppended = false;
                collection.Items.Clear();
            }

            public void AddRange(IEnumerable<T> items)
            {
                foreach (T item in items)
                    collection.Items.Add(item);
            }

            public void RemoveWhere(Func<T, bool> condition)
            {
                // Walking backwards keeps the indexes not yet visited unchanged as items are
                // removed. The flag drops only when an item actually goes.
                for (int i = collection.Items.Count - 1; i >= 0; i--)
                    if (condition(collection.Items[i]))
                    {
                        onlyAppended = false;
                        collection.Items.RemoveAt(i);
                    }
            }

            public void Dispose()
            {
                collection.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                collection.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                // Example: with 3 items before the batch and an AddRange of 2, Add events are
                // raised at indexes 3 and 4. Count and Item[] are told even for a batch that
                // changed nothing.
                if (!onlyAppended)
                    collection.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                else
                    for (int i = countBefore; i < collection.Items.Count; i++)
                        collection.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collection.Items[i], i));
            }
        }
    }
}
