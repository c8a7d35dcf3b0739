using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace CommonCS
{
    /// <summary>
    /// An ObservableCollection whose changes can be made in a batch: the changes made through DelayNotifications()'s
    /// wrapper are told once, as a single Reset, when the wrapper is disposed, instead of once an item.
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

            internal DelayedNotifications(ObservableCollectionEx<T> collection)
            {
                this.collection = collection;
            }

            public void Clear()
            {
                collection.Items.Clear();
            }

            public void AddRange(IEnumerable<T> items)
            {
                foreach (T item in items)
                    collection.Items.Add(item);
            }

            public void RemoveWhere(Func<T, bool> condition)
            {
                for (int i = collection.Items.Count - 1; i >= 0; i--)
                    if (condition(collection.Items[i]))
                        collection.Items.RemoveAt(i);
            }

            public void Dispose()
            {
                collection.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                collection.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                collection.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
