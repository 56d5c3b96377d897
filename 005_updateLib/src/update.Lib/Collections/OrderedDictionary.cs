using System;
using System.Collections;
using System.Collections.Generic;

namespace update.Lib.Collections
{
    /// <summary>
    /// A dictionary that keeps its entries in the order in which their keys were first added; an entry is found by its key
    /// or by its index in that order.
    /// </summary>
    public class OrderedDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        /// <summary>
        /// _keys holds each key once, in the order it was first added. With no removal, _keys and
        /// _values always hold the same keys.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _values = new Dictionary<TKey, TValue>();
        private readonly List<TKey> _keys = new List<TKey>();

        public TValue this[TKey key]
        {
            get { return _values[key]; }
            set
            {
                if (!_values.ContainsKey(key))
                {
                    // Overwriting an existing key keeps its original position.
                    _keys.Add(key);
                }

                _values[key] = value;
            }
        }

        /// <exception cref="ArgumentOutOfRangeException">There is no entry at <paramref name="index"/>.</exception>
        public TValue this[int index]
        {
            // An index outside 0.._keys.Count-1 throws from the list.
            get { return _values[_keys[index]]; }
            set { _values[_keys[index]] = value; }
        }

        public bool ContainsKey(TKey key)
        {
            return _values.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _values.TryGetValue(key, out value);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Setting a new key while enumerating throws, because the list changes.
            foreach (TKey key in _keys)
            {
                yield return new KeyValuePair<TKey, TValue>(key, _values[key]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
