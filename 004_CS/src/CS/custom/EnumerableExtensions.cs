using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections.ObjectModel;

namespace CommonCS
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Constructs a sequence containing this.
        /// </summary>
        [DebuggerStepThrough]
        public static IEnumerable<T> AsSeq<T>(this T obj)
        {
            // Runs lazily; a null obj yields one null element.
            yield return obj;
        }

        /// <summary>
        /// Constructs sequence of given length by repeating output of given function.
        /// </summary>
        [DebuggerStepThrough]
        public static IEnumerable<T> GenerateSeq<T>(this int times, Func<T> generator)
        {
            // Enumerable.Range rejects a negative times at once. The generator runs only while the
            // result is enumerated, and again on every enumeration. Zero gives an empty sequence.
            return Enumerable.Range(1, times).Select(_ => generator());
        }

        /// <summary>
        /// Extension foreach action via IEnumerable
        /// </summary>
        [DebuggerStepThrough]
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> act)
        {
            foreach (var item in items)
                act(item);
        }

        /// <summary>
        /// Extension foreach action via IEnumerable with index
        /// </summary>
        [DebuggerStepThrough]
        public static void ForEach<T>(this IEnumerable<T> items, Action<T, int> act)
        {
            int idx = 0;
            foreach (var item in items)
                act(item, idx++);
        }

        /// <summary>
        /// Returns index of element in collection which fits on predicate
        /// </summary>
        [DebuggerStepThrough]
        public static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (var e in items)
            {
                if (predicate(e))
                    return index;
                ++index;
            }
            return -1;
        }

        /// <summary>
        /// Returns a element of enumerable by its index or default(value) if no such element exists.
        /// </summary>
        [DebuggerStepThrough]
        public static T GetByIndexOrDefault<T>(this IEnumerable<T> items, int index)
        {
            int cntr = 0;
            // cntr lives in the closure and advances once per element tested, so the first match
            // is the element at position index. A negative or too large index yields default(T).
            return items.FirstOrDefault(t => cntr++ == index);
        }

        /// <summary>
        /// Returns index of element in collection using Equals()
        /// </summary>
        [DebuggerStepThrough]
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            // item.Equals is called, so a null item throws NullReferenceException rather than
            // finding a null element.
            return items.IndexOf(elem => item.Equals(elem));
        }

        /// <summary>
        /// Combines two sequences of equal length element by element.
        /// </summary>
        [DebuggerStepThrough]
        public static IEnumerable<TResult> Zip<TFirst, TSecond, TResult>(this IEnumerable<TFirst> seq1, IEnumerable<TSecond> seq2, Func<TFirst, TSecond, TResult> zipper)
        {
            // Pairs are yielded as they are read. The caller therefore gets the common prefix
            // before the ArgumentException for unequal lengths, which names the shorter sequence.
            var e1 = seq1.GetEnumerator();
            var e2 = seq2.GetEnumerator();
            while (true)
            {
                bool end1 = !e1.MoveNext();
                bool end2 = !e2.MoveNext();
                if (end1 && end2)
                    yield break;
                if (end1 != end2)
                    throw new ArgumentException("Zip for sequences with different length.", end1 ? "seq1" : "seq2");
                yield return zipper(e1.Current, e2.Current);
            }
        }

        /// <summary>
        /// Compares two sequences lexicographically.
        /// </summary>
        [DebuggerStepThrough]
        public static int SequenceCompareTo<T>(this IEnumerable<T> seq1, IEnumerable<T> seq2) where T : IComparable<T>
        {
            var e1 = seq1.GetEnumerator();
            var e2 = seq2.GetEnumerator();
            int cmp = 0;
            // Stops at the first unequal element and returns its CompareTo result as is, without
            // reducing it to -1 or 1. A proper prefix sorts first: [1,2] against [1,2,3] gives -1.
            // Two empty sequences give 0.
            for (; cmp == 0; )
            {
                bool ite1 = !e1.MoveNext();
                bool ite2 = !e2.MoveNext();
                if (ite1 || ite2)
                {
                    if (ite1 && ite2)
                        break;
                    cmp = ite1 ? -1 : 1;
                    break;
                }
                cmp = e1.Current.CompareTo(e2.Current);
            }
            return cmp;
        }

        [DebuggerStepThrough]
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            // Any() starts enumeration, so a sequence that can be read only once loses its first
            // element.
            return source == null || !source.Any();
        }

        /// <summary>
        /// Returns elements from the source until the condition is met.
        /// </summary>
        [DebuggerStepThrough]
        public static IEnumerable<T> TakeUntil<T>(this IEnumerable<T> source, Predicate<T> cond)
        {
            // The first element meeting cond is excluded, and nothing after it is returned.
            return source.TakeWhile(e => !cond(e));
        }

        [DebuggerStepThrough]
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> list)
        {
                var observableCollection = new ObservableCollection<T>();
                foreach (var entry in list)
                {
                    observableCollection.Add(entry);
                }

                return observableCollection;
        }

        /// <summary>
        /// If dictionary does not contain a value for given key, associates the one with it.
        /// </summary>
        public static void SafeAdd<K,V>(this IDictionary<K,V> dict, K key, V value)
        {
            // An existing value is kept, and the new one is dropped without notice.
            if (!dict.ContainsKey(key))
                dict.Add(key, value);
        }

        /// <summary>
        /// Retrieves value for the key or, if dictionary contains no value for the given key,
        /// constructs a new mapping between key and new element.
        /// </summary>
        public static V GetOrAdd<K,V>(this IDictionary<K,V> dict, K key) where V : new()
        {
            V res;
            if (dict.TryGetValue(key, out res))
                return res;

            res = new V();
            dict.Add(key, res);
            return res;
        }

        /// <summary>
        /// Returns the minimum value in a generic sequence. Returns given default value if the sequence is empty.
        /// </summary>
        public static double MinOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector, double defaultValue)
        {
            // The source is enumerated twice when it is not empty.
            if (source.Any())
                return source.Min(selector);
            return defaultValue;
        }

        /// <summary>
        /// Returns the maximum value in a generic sequence. Returns given default value if the sequence is empty.
        /// </summary>
        public static double MaxOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector, double defaultValue)
        {
            if (source.Any())
                return source.Max(selector);
            return defaultValue;
        }

        public static void RemoveWhere<T>(this ICollection<T> Coll, Func<T, bool> Criteria)
        {
            // ToList takes a snapshot first, because removing from Coll while Where is still
            // reading it would throw for List<T>.
            foreach (T ItemToRemove in Coll.Where(Criteria).ToList())
                Coll.Remove(ItemToRemove);
        }

        public class ComparerForComparable<T> : IComparer<T> where T : IComparable<T>
        {
            public int Compare(T x, T y)
            {
                return x.CompareTo(y);
            }
        }

        // inserts t unless t already exists in list
        public static int InsertSortedUnique<T>(this List<T> list, T t, IComparer<T> comparer)
        {
            // list must already be sorted by comparer. BinarySearch returns the complement of the
            // insertion point when t is missing: inserting 4 into [1,3,5] gives ~2, so 4 goes at
            // index 2. When an equal item exists, its index is returned and the list is unchanged.
            int index = list.BinarySearch(t, comparer);
            if (index >= 0) return index;

            index = ~index;
            list.Insert(index, t);
            return index;
        }

        // inserts t unless t already exists in list
        public static int InsertSortedUnique<T>(this List<T> list, T t) where T : IComparable<T>
        {
            return list.InsertSortedUnique<T>(t, new ComparerForComparable<T>());
        }
    }
}
