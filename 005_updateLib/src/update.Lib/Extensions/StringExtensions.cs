using System;
using System.Collections.Generic;
using System.Linq;

namespace update.Lib.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// Gets whether the text is made of the digits 0 to 9 only (and is not empty).
		/// </summary>
		public static bool IsDigit(this string value)
		{
			return value.Length > 0 && value.All(c => c >= '0' && c <= '9');
		}

		/// <summary>
		/// Splits the text at the ascending character positions given. A position at or past the end of the text
		/// ends the split: the parts are not padded with empty strings.
		/// </summary>
		public static string[] SplitAt(this string value, params int[] positions)
		{
			var parts = new List<string>();
			int start = 0;
			foreach (int position in positions)
			{
				if (position >= value.Length)
					break;

				parts.Add(value.Substring(start, position - start));
				start = position;
			}
			parts.Add(value.Substring(start));
			return parts.ToArray();
		}

		/// <summary>
		/// Removes all trailing occurrences of <paramref name="trimString"/>, compared as <paramref name="comparisonType"/> says.
		/// </summary>
		public static string TrimEnd(this string value, string trimString, StringComparison comparisonType)
		{
			while (trimString.Length > 0 && value.EndsWith(trimString, comparisonType))
			{
				value = value.Substring(0, value.Length - trimString.Length);
			}
			return value;
		}

		public static string Join(this IEnumerable<string> values, string separator)
		{
			return string.Join(separator, values);
		}
	}
}
