/*
 * Reads a nullable value, falling back to a given value or to default(T) when it is empty.
 */
using System;

namespace update.Lib.Extensions
{
	public static class NullableExtensions
	{
		public static T ValueOrDefault<T>(this Nullable<T> value, T defaultValue) where T : struct
		{
			return value.HasValue ? value.Value : defaultValue;
		}

		public static T ValueOrDefault<T>(this Nullable<T> value) where T : struct
		{
			return value.HasValue ? value.Value : default(T);
		}
	}
}
