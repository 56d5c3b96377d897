#define CODE_ANALYSIS

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Extensions
{
	/// <summary>
	/// Array helpers. Methods that resize return a new array, so callers must use the return value.
	/// </summary>
	public static class ArrayExtensions
	{
		[NotNull]
		public static T[] Add<T>(this T[] array, T item)
		{
			// The new slot sits at the old length. For example, length 3 resizes to 4 and the item
			// lands at index 3.
			int newIndex = array.Length;
			Array.Resize(ref array, newIndex + 1);

			array[newIndex] = item;

			return array;
		}

		/// <summary>
		/// Flattens nested arrays depth-first in element order. Every non-array leaf must be
		/// castable to T, or the cast throws.
		/// </summary>
		public static IEnumerable<T> SelectRecursive<T>(this Array target)
		{
			foreach (object item in target)
			{
				if (item.GetType()
						.IsArray)
				{
					foreach (T childItem in SelectRecursive<T>((Array) item))
						yield return childItem;
				}
				else
					yield return (T) item;
			}
		}

		/// <summary>
		/// Concats the specified 1-dimensional arrays into a 1-dimensional array.
		/// </summary>
		[NotNull]
		public static T[] Concat<T>([NotNull] this T[] array1, [NotNull] T[] array2)
		{
			if (array1 == null)
				throw new ArgumentNullException(nameof(array1));
			if (array2 == null)
				throw new ArgumentNullException(nameof(array2));

			// Captured before the resize because it marks where array2 starts. For example, 3 + 2
			// elements copy array2 into indexes 3..4.
			int position = array1.Length;

			Array.Resize(ref array1, array1.Length + array2.Length);
			Array.Copy(array2, 0, array1, position, array2.Length);

			return array1;
		}

		/// <summary>
		/// Takes values from the source array at the specified index and returns a new array with that element removed.
		/// </summary>
		/// <param name="index">Index to remove.</param>
		/// <returns>Returns the new array without the element.</returns>
		[CanBeNull]
		public static T[] RemoveAt<T>(this T[] source, int index)
		{
			if (source == null)
				return null;

			// An out-of-range index returns the same instance, not a copy.
			if (index < 0 || index >= source.Length)
				return source;

			// For example, with length 5 and index 2, elements 0..1 keep their place and 3..4
			// shift to 2..3.
			T[] dest = new T[source.Length - 1];

			if (index > 0)
				Array.Copy(source, 0, dest, 0, index);

			if (index < source.Length - 1)
				Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

			return dest;
		}

		/// <summary>
		/// Sampe as <see cref="Array.IndexOf{T}(T[],T)"/> but fines handles <paramref name="source"/> being null.
		/// </summary>
		public static int IndexOf<T>(this T[] source, T value)
		{
			if (source == null)
				return -1;

			return Array.IndexOf(source, value);
		}

		/// <summary>
		/// Converts the given two-dimensional list to a two-dimensional array of the same size. This is a datapreserving conversion,
		/// e.g. a list of lists converted to a two-dimensional array where [0,0] will be filled with the value contained in the list[0][0].
		/// </summary>
		/// <param name="list">The list to convert.</param>
		/// <returns>The converted two-dimensional array.</returns>
		[NotNull]
		[SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Return")]
		[SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")]
		public static T[,] To2DArray<T>([NotNull] this IList<IList<T>> list)
		{
			if (list == null)
				throw new ArgumentNullException(nameof(list));
			// The column count comes from the first row, so that row must exist and be non-empty.
			if (list.Count == 0 || list[0].Count == 0)
				throw new ArgumentException("The list must have non-zero dimensions.");

			T[,] result = new T[list.Count, list[0].Count];

			for (int i = 0; i < list.Count; i++)
			{
				// Every row must match the first row's length. A mismatch throws after earlier
				// rows were already copied into the discarded result.
				if (list[i].Count != list[0].Count)
					throw new InvalidOperationException("The list cannot contain elements (lists) of different sizes.");

				for (int j = 0; j < list[i].Count; j++)
				{
					result[i, j] = list[i][j];
				}
			}

			return result;
		}

		/// <summary>
		/// Converts the given multidimensional to a two-dimensional list of the same size. This is a datapreserving conversion,
		/// e.g. an array will be converted to a list of lists where the value contained in the array[0,0] will be located at list[0][0].
		/// The resulting list will present the lenght of the first array dimension.
		/// </summary>
		/// <param name="array">The array to convert.</param>
		/// <returns>The converted two-dimensional list.</returns>
		[SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "0#")]
		[NotNull]
		public static IList<IList<T>> ToList<T>([NotNull] this T[,] array)
		{
			if (array == null)
				throw new ArgumentNullException(nameof(array));

			List<IList<T>> outerlist = new List<IList<T>>();
			// Bounds are read rather than assumed to be zero, so the output lists are zero-based.
			// For example, element [1,1] of a 1-based array lands at list[0][0].
			int firstDimStart = array.GetLowerBound(0);
			int firstDimEnd = array.GetUpperBound(0);
			int secondDimStart = array.GetLowerBound(1);
			int secondDimEnd = array.GetUpperBound(1);

			for (int i = firstDimStart; i <= firstDimEnd; i++)
			{
				List<T> innerlist = new List<T>();
				for (int j = secondDimStart; j <= secondDimEnd; j++)
				{
					innerlist.Add(array[i, j]);
				}
				outerlist.Add(innerlist);
			}
			return outerlist;
		}
	}
}
