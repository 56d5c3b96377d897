/*
 * Wraps an IDictionary so that all members except IsReadOnly run under a ReaderWriterLockSlim.
 * Lookups take the read lock and mutations take the write lock, through four helpers that release
 * the lock in a finally block. Keys, Values and enumeration return List copies made under the
 * lock, so callers iterate a snapshot that later changes do not affect. After Dispose, the lock
 * throws ObjectDisposedException on every locked member.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Collections
{
	public sealed class LockedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDisposable
	{
		private readonly IDictionary<TKey, TValue> _dictionary;

		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

		public LockedDictionary()
		{
			_dictionary = new Dictionary<TKey, TValue>();
		}

		/// <summary>
		/// The given dictionary is wrapped, not copied, so code that keeps a reference to it can
		/// change it without taking the lock.
		/// </summary>
		public LockedDictionary([NotNull] IDictionary<TKey, TValue> dictionary)
		{
			if (dictionary == null)
			{
				throw new ArgumentNullException("dictionary");
			}

			_dictionary = dictionary;
		}

		public LockedDictionary(IEqualityComparer<TKey> comparer)
		{
			_dictionary = new Dictionary<TKey, TValue>(comparer);
		}

		public TValue this[TKey key]
		{
			get { return ReadLocked(() => _dictionary[key]); }
			set {
				WriteLocked(() => _dictionary[key] = value);
			}
		}

		public ICollection<TValue> Values
		{
			// Returns a copy, so adding to or removing from the result does not change the
			// dictionary.
			get { return ReadLocked(() => _dictionary.Values.ToList()); }
		}

		public ICollection<TKey> Keys
		{
			get { return ReadLocked(() => _dictionary.Keys.ToList()); }
		}

		public bool ContainsKey(TKey key)
		{
			return ReadLocked(() => _dictionary.ContainsKey(key));
		}

		public bool Remove(TKey key)
		{
			return WriteLocked(() => _dictionary.Remove(key));
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			// An out parameter cannot be captured in a lambda, so the value is passed through a
			// local variable.
			var temp = default(TValue);
			var result = ReadLocked(() => _dictionary.TryGetValue(key, out temp));
			value = temp;
			return result;
		}

		public void Add(TKey key, TValue value)
		{
			WriteLocked(() => _dictionary.Add(key, value));
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			// The enumerator runs over a list copied under the read lock, and the lock is released
			// before enumeration begins.
			return ReadLocked(() => _dictionary.ToList()).GetEnumerator();
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			WriteLocked(() => _dictionary.Add(item));
		}

		public void Clear()
		{
			WriteLocked(() => _dictionary.Clear());
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return ReadLocked(() => _dictionary.Contains(item));
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			ReadLocked(() => _dictionary.CopyTo(array, arrayIndex));
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return WriteLocked(() => _dictionary.Remove(item));
		}

		public int Count
		{
			get { return ReadLocked(() => _dictionary.Count); }
		}

		public bool IsReadOnly
		{
			// Read without the lock because it only reports a property of the wrapped dictionary.
			get { return _dictionary.IsReadOnly; }
		}

		public void Dispose()
		{
			_lock.Dispose();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A lock-free section in the LockedDictionary class.
		/// </summary>
		private void ReadLocked(Action action)
		{
			_lock.EnterReadLock();
			try
			{
				action();
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		private T ReadLocked<T>(Func<T> func)
		{
			_lock.EnterReadLock();
			try
			{
				return func();
			}
			finally
			{
				_lock.ExitReadLock();
			}
		}

		private void WriteLocked(Action action)
		{
			// The write lock waits for all readers and writers to leave and then admits only this
			// one.
			_lock.EnterWriteLock();
			try
			{
				action();
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

		private T WriteLocked<T>(Func<T> func)
		{
			_lock.EnterWriteLock();
			try
			{
				return func();
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}
	}
}
