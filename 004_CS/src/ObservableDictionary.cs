using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace CommonCS
{
    /// <summary>
    /// A dictionary that a view binds to as its ItemsSource: its pairs are enumerated in the order their keys were
    /// added, and each change is told, with the pair's place, through CollectionChanged (and Count through
    /// PropertyChanged), so that a list shows the change without being built again.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();
        private readonly List<TKey> order = new List<TKey>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableDictionary()
        {
        }

        public ObservableDictionary(IDictionary<TKey, TValue> pairs)
        {
            foreach (var pair in pairs)
            {
                values.Add(pair.Key, pair.Value);
                order.Add(pair.Key);
            }
        }

        public int Count { get { return order.Count; } }

        public ICollection<TValue> Values { get { return order.Select(key => values[key]).ToList(); } }

        /// <summary>Setting a key that is there replaces its value in its place; a new key is added at the end.</summary>
        public TValue this[TKey key]
        {
            get { return values[key]; }
            set
            {
                TValue old;
                if (!values.TryGetValue(key, out old))
                {
                    Add(key, value);
                    return;
                }
                values[key] = value;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                    new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old), order.IndexOf(key)));
            }
        }

        public void Add(TKey key, TValue value)
        {
            values.Add(key, value);
            order.Add(key);
            OnCountChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                new KeyValuePair<TKey, TValue>(key, value), order.Count - 1));
        }

        public bool Remove(TKey key)
        {
            TValue value;
            if (!values.TryGetValue(key, out value))
                return false;
            int index = order.IndexOf(key);
            values.Remove(key);
            order.RemoveAt(index);
            OnCountChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                new KeyValuePair<TKey, TValue>(key, value), index));
            return true;
        }

        public void Clear()
        {
            values.Clear();
            order.Clear();
            OnCountChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool ContainsKey(TKey key)
        {
            return values.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return values.TryGetValue(key, out value);
        }

        /// <summary>Sets the values of the other pairs' keys, adding the keys that are new.</summary>
        public void Merge(IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            foreach (var pair in pairs)
                this[pair.Key] = pair.Value;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return order.Select(key => new KeyValuePair<TKey, TValue>(key, values[key])).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnCountChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
        }
    }
}
