/*
 * Keeps the items in a list sorted in ascending comparer order. The smallest item is dequeued
 * first, and items that compare equal leave in the order they arrived. Enumeration and CopyTo
 * return the items in that sorted order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace update.Lib.Collections
{
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	[SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
	public class PriorityQueue<T> : ICollection, IEnumerable<T>
	{
		private readonly List<T> _items = new List<T>();
		private readonly IComparer<T> _comparer = Comparer<T>.Default;

		public PriorityQueue()
		{
			_items = new List<T>();
		}

		public PriorityQueue(IComparer<T> comparer)
		{
			_items = new List<T>();
			// A null comparer falls back to the default comparer for T.
			_comparer = comparer ?? Comparer<T>.Default;
		}

		public void Enqueue(T item)
		{
			// Inserts after the last item that is less than or equal to the new one. For example,
			// adding 3 to [1,3,3,5] finds index 2 and inserts at 3. If no item qualifies, the
			// index is -1 + 1 = 0.
			int index = _items.FindLastIndex(x => _comparer.Compare(x, item) <= 0) + 1;
			_items.Insert(index, item);
		}

		public T Dequeue()
		{
			if (_items.Count <= 0)
			{
				throw new InvalidOperationException("'Dequeue' must not be called on an empty queue!");
			}

			// The first element is the smallest. Remove takes out the first equal element, which
			// is this front item.
			var item = _items.First();
			_items.Remove(item);
			return item;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		public void CopyTo(Array array, int index)
		{
			((ICollection)_items).CopyTo(array, index);
		}

		public void CopyTo(T[] array, int index)
		{
			_items.CopyTo(array, index);
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public object SyncRoot
		{
			get { return ((ICollection)_items).SyncRoot; }
		}

		public bool IsSynchronized
		{
			get { return ((ICollection)_items).IsSynchronized; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}
}
