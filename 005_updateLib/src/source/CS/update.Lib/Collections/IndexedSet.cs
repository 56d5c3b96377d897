/*
 * Sparse map from index to item. Indexes below a threshold (200 by default) are stored in an array
 * that is created on first use, and higher indexes go into a SortedList. Assigning null removes an
 * item, and reading an unset index returns null. Items yields the low entries in index order and
 * then the high entries in ascending key order. Clone deep-copies each item through its own Clone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace update.Lib.Collections
{
	public sealed class IndexedSet<T> : ICloneable
		where T : class, ICloneable
	{
		private const int NumberOfLowIndexItems = 200;

		private readonly int _numberOfLowIndexItems;

		private SortedList<int, T> _highItems;

		/// <summary>
		/// Number of non-null slots in _lowItems. The setter changes it only when a slot goes from
		/// null to non-null or back.
		/// </summary>
		private int _lowCount;

		private T[] _lowItems;

		/// <summary>
		/// Highest low index ever assigned.
		/// </summary>
		private int _maxLowIndex;

		public IndexedSet(int numberOfLowIndexItems = NumberOfLowIndexItems)
		{
			_numberOfLowIndexItems = numberOfLowIndexItems;
		}

		public int Count
		{
			get
			{
				var c = _lowCount;
				if (_highItems != null)
				{
					c += _highItems.Count;
				}

				return c;
			}
		}

		public T this[int index]
		{
			get
			{
				if (index < 0)
				{
					throw new ArgumentOutOfRangeException("index", string.Format(CultureInfo.InvariantCulture, "Invalid index '{0}'. Indexes must not be negative !", index));
				}

				var result = default(T);
				// A missing item returns null in either range; only a negative index throws.
				if (index < _numberOfLowIndexItems)
				{
					if (_lowItems != null)
					{
						result = _lowItems[index];
					}
				}
				else
				{
					if (_highItems != null)
					{
						_highItems.TryGetValue(index, out result);
					}
				}

				return result;
			}
			set
			{
				if (index < 0)
				{
					throw new ArgumentOutOfRangeException("index", string.Format(CultureInfo.InvariantCulture, "Invalid index '{0}'. Indexes must not be negative !", index));
				}
				if (index < _numberOfLowIndexItems)
				{
					if (_lowItems == null)
					{
						_lowItems = new T[_numberOfLowIndexItems];
					}
					// For example, setting slot 5 to A raises the count to 1, setting it to B
					// keeps 1, and setting it to null lowers it to 0.
					if (_lowItems[index] == null && value != null)
					{
						_lowCount++;
					}
					else if (_lowItems[index] != null && value == null)
					{
						_lowCount--;
					}
					_lowItems[index] = value;
					if (index > _maxLowIndex)
					{
						_maxLowIndex = index;
					}
				}
				else
				{
					if (_highItems == null)
					{
						_highItems = new SortedList<int, T>();
					}
					if (value == null)
					{
						// Removing a key that is not present has no effect.
						_highItems.Remove(index);
					}
					else
					{
						_highItems[index] = value;
					}
				}
			}
		}

		public IEnumerable<T> Items
		{
			get
			{
				if (_lowItems != null)
				{
					var items = _lowItems;
					for (var i = 0; i < items.Length; i++)
					{
						var item = items[i];
						if (item != null)
						{
							yield return item;
						}
					}
				}

				if (_highItems != null)
				{
					foreach (var item in _highItems.Values)
					{
						if (item != null)
						{
							yield return item;
						}
					}
				}
			}
		}

		public void Clear()
		{
			// Both stores are dropped, so they are created again on the next assignment.
			_lowItems = null;
			_highItems = null;
			_lowCount = 0;
		}

		public object Clone()
		{
			var clone = new IndexedSet<T>(_numberOfLowIndexItems);

			if (_lowItems != null)
			{
				// The copy keeps the same array length and count, and each non-null item is cloned
				// rather than shared.
				clone._lowItems = new T[_lowItems.Length];
				clone._lowCount = _lowCount;
				for (var i = 0; i < _lowItems.Length; i++)
				{
					if (_lowItems[i] == null)
					{
						clone._lowItems[i] = default(T);
					}
					else
					{
						clone._lowItems[i] = (T)_lowItems[i].Clone();
					}
				}
			}

			clone._maxLowIndex = _maxLowIndex;

			if (_highItems != null)
			{
				clone._highItems = new SortedList<int, T>();
				foreach (var pair in _highItems)
				{
					clone._highItems.Add(pair.Key, (T)pair.Value.Clone());
				}
			}

			return clone;
		}
	}
}
