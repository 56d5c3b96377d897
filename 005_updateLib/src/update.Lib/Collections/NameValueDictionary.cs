/*
 * Presents a NameValueCollection as an IDictionary<string, object> without copying it, so every
 * read and write goes straight to the wrapped collection. Values must be strings: Add and the
 * indexer setter cast to string. A key counts as present only when its value is non-null. Keys and
 * Values build new views over the collection on each call, and those views throw
 * NotSupportedException on any change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Collections
{
	public class NameValueDictionary : IDictionary<string, object>
	{
		private readonly NameValueCollection _collection;

		private class KeyCollection : ICollection<string>
		{
			private readonly NameValueDictionary _dictionary;

			public KeyCollection(NameValueDictionary dictionary)
			{
				_dictionary = dictionary;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<string> GetEnumerator()
			{
				// Keys come back in the collection's own order.
				return _dictionary._collection.Keys.Cast<string>().GetEnumerator();
			}

			public void Add(string item)
			{
				throw new NotSupportedException();
			}

			public void Clear()
			{
				throw new NotSupportedException();
			}

			public bool Contains(string item)
			{
				return _dictionary.ContainsKey(item);
			}

			public void CopyTo(string[] array, int arrayIndex)
			{
				// Writes Count keys starting at arrayIndex. The array must have room for them.
				var keys = _dictionary._collection.Keys;
				for (var i = 0; i < keys.Count; i++)
				{
					array[i + arrayIndex] = keys[i];
				}
			}

			public bool Remove(string item)
			{
				throw new NotSupportedException();
			}

			public int Count
			{
				get { return _dictionary.Count; }
			}

			public bool IsReadOnly
			{
				get { return true; }
			}
		}

		private class ValueCollection : ICollection<object>
		{
			private readonly NameValueDictionary _dictionary;

			public ValueCollection(NameValueDictionary dictionary)
			{
				_dictionary = dictionary;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<object> GetEnumerator()
			{
				var col = _dictionary._collection;
				for (var i = 0; i < col.Count; i++)
				{
					yield return col[i];
				}
			}

			public void Add(object item)
			{
				throw new NotSupportedException();
			}

			public void Clear()
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Non-string items are never found. Strings are compared by value.
			/// </summary>
			public bool Contains(object item)
			{
				var value = item as string;
				if (value == null)
				{
					return false;
				}

				var col = _dictionary._collection;
				for (var i = 0; i < col.Count; i++)
				{
					if (col[i] == value)
					{
						return true;
					}
				}

				return false;
			}

			public void CopyTo(object[] array, int arrayIndex)
			{
				var col = _dictionary._collection;
				for (var i = 0; i < col.Count; i++)
				{
					array[i + arrayIndex] = col[i];
				}
			}

			public bool Remove(object item)
			{
				throw new NotSupportedException();
			}

			public int Count
			{
				get { return _dictionary.Count; }
			}

			public bool IsReadOnly
			{
				get { return true; }
			}
		}

		public NameValueDictionary([NotNull] NameValueCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			_collection = collection;
		}

		#region IDictionary<string,object> Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			// Each value is looked up by key. For a key with several values, the
			// NameValueCollection indexer returns them joined with commas.
			foreach (var key in _collection.Keys.Cast<string>())
			{
				yield return new KeyValuePair<string, object>(key, _collection[key]);
			}
		}

		public void Add(KeyValuePair<string, object> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			_collection.Clear();
		}

		public bool Contains(KeyValuePair<string, object> item)
		{
			// A non-string value becomes null here, so it never matches, because a match also
			// requires a non-null stored value.
			var value = item.Value as string;
			var colVal = _collection[item.Key];
			return colVal != null && colVal == value;
		}

		public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
		{
			for (var i = 0; i < _collection.Count; i++)
			{
				array[i + arrayIndex] = new KeyValuePair<string, object>(_collection.Keys[i], _collection[i]);
			}
		}

		public bool Remove(KeyValuePair<string, object> item)
		{
			// NameValueCollection.Remove returns nothing, so success is detected by a change in
			// Count. Only the key is used, and the pair's value is ignored.
			var count = _collection.Count;
			_collection.Remove(item.Key);
			return _collection.Count != count;
		}

		public int Count
		{
			get { return _collection.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public bool ContainsKey(string key)
		{
			// A key whose stored value is null is reported as absent, even though Count includes
			// it.
			var value = _collection[key];
			return value != null;
		}

		public void Add(string key, object value)
		{
			// The check stops NameValueCollection.Add from appending a second value to an existing
			// key.
			if (ContainsKey(key))
			{
				throw new ArgumentException("Duplicate key in dictionary.");
			}
			_collection.Add(key, (string)value);
		}

		public bool Remove(string key)
		{
			var count = _collection.Count;
			_collection.Remove(key);
			return _collection.Count != count;
		}

		public bool TryGetValue(string key, out object value)
		{
			value = _collection[key];
			return value != null;
		}

		public object this[string key]
		{
			get
			{
				object value;
				if (!TryGetValue(key, out value))
				{
					// A missing key throws ArgumentOutOfRangeException rather than
					// KeyNotFoundException.
					throw new ArgumentOutOfRangeException("key", "The requested key is not part of the dictionary.");
				}
				return value;
			}
			// Replaces any existing values for the key.
			set { _collection[key] = (string)value; }
		}

		public ICollection<string> Keys
		{
			get { return new KeyCollection(this); }
		}

		public ICollection<object> Values
		{
			get { return new ValueCollection(this); }
		}

		#endregion
	}
}
