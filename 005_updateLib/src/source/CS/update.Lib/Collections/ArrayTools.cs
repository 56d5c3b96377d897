/*
 * Returns a new array holding array1's elements followed by array2's.
 */
using System;

namespace update.Lib.Collections
{
	public static class ArrayTools
	{
		public static T[] Concatenate<T>(T[] array1, T[] array2)
		{
			var start = array1.Length;
			Array.Resize(ref array1, start + array2.Length);
			array2.CopyTo(array1, start);
			return array1;
		}
	}
}
