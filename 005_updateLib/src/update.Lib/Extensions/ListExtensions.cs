using System;
using System.Collections.Generic;

namespace update.Lib.Extensions
{
	public static class ListExtensions
	{
		public static void AddOrReplaceWhere<TValue>(this IList<TValue> list, TValue value, Func<TValue, bool> predicate)
		{
			// A negative index means nothing matched. A match is replaced in place, keeping its
			// position.
			int index = list.IndexOf(predicate);

			if (index < 0)
				list.Add(value);
			else
				list[index] = value;
		}

		public static void AddOrMoveToEnd<TValue>(this IList<TValue> list, TValue value)
		{
			// Only the first equal element is moved. Later duplicates stay where they are.
			int index = list.IndexOf(value);

			if (index >= 0)
			{
				// If it's already at the end all is done.
				if (index >= list.Count - 1)
					return;

				// Remove and fall through to the normal add.
				list.RemoveAt(index);
			}

			list.Add(value);
		}

		/// <summary>
		/// Removes all instances of objects that meet the predicates condition.
		/// </summary>
		public static void RemoveWhere<TValue>(this IList<TValue> list, Func<TValue, bool> predicate)
		{
			// Walking backwards keeps the indexes of unvisited elements valid after each RemoveAt.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (predicate.Invoke(list[i]))
					list.RemoveAt(i);
			}
		}

		public static void InsertRange<TValue>(this IList<TValue> list, int index, IEnumerable<TValue> collection)
		{
			switch(list)
			{
				case List<TValue> asList:
					asList.InsertRange(index, collection);
					break;
				default:
					// Incrementing index keeps the collection's order. For example, inserting [a,
					// b] at 1 into [x, y] gives [x, a, b, y].
					foreach (TValue item in collection)
						list.Insert(index++, item);
					break;
			}
		}

		/// <summary>
		/// Gets the index of the first string that equals <paramref name="value"/>, compared as <paramref name="comparisonType"/> says; or -1.
		/// </summary>
		public static int IndexOf(this IList<string> list, string value, StringComparison comparisonType)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (string.Equals(list[i], value, comparisonType))
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Performs a search for an item in this sorted list using the binary search method. Requires the predicate to return 0 if the item is found, -1 if the item can be found
		/// higher up in the list, or 1 if the item can be found lower in the list. Returns -1 if no item is found.
		/// </summary>
		public static int BinarySearchIndexOf<TValue>(this IList<TValue> list, Func<TValue, int> predicate)
		{
			int lo = 0;
			int hi = list.Count - 1;

			while (lo <= hi)
			{
				// Computes the midpoint without overflowing lo + hi.
				int i = lo + ((hi - lo) >> 1);
				int order = predicate.Invoke(list[i]);

				if (order == 0)
					return i;

				// Any negative order narrows the search to lower indexes, and any positive order
				// to higher ones. An empty list returns -1 at once.
				if (order < 0)
					hi = i - 1;
				else
					lo = i + 1;
			}

			return -1;
		}
	}
}
