using System;
using System.Collections.Generic;

namespace update.Lib.Extensions
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// Adds or updates the the current dictionary with the values in the specified dictionary.
		/// </summary>
		public static void MixIn<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> pairs)
		{
			if (dictionary == null || pairs == null)
				return;

			// Existing keys are overwritten. If pairs repeats a key, the last value wins.
			foreach (KeyValuePair<TKey, TValue> pair in pairs)
				dictionary[pair.Key] = pair.Value;
		}

		/// <summary>
		/// Adds the key-value-pairs from the specified collection into this dictionary if the key doesn't already exist in this dictionary.
		/// </summary>
		public static void Extend<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> pairs)
		{
			if (dictionary == null || pairs == null)
				return;

			// Keys already present are kept. If pairs repeats a new key, the first value wins.
			foreach (KeyValuePair<TKey, TValue> pair in pairs)
				if (!dictionary.ContainsKey(pair.Key))
					dictionary.Add(pair.Key, pair.Value);
		}

		/// <summary>
		/// Tries to retrieves a value of a specific type from the list.
		/// </summary>
		/// <returns>True if the key exists and the value is of the correct type.</returns>
		public static bool TryGetValueAs<TKey, TValue, TAs>(this IDictionary<TKey, TValue> dictionary, TKey key, out TAs value)
		{
			TValue result;

			if (!dictionary.TryGetValue(key, out result))
			{
				value = default(TAs);
				return false;
			}

			// A stored value equal to default(TValue) counts as found and yields default(TAs).
			// That default is null for references and 0 for int.
			if (Equals(result, default(TValue)))
			{
				// If value is null then just null;
				value = default(TAs);
			}
			else if (result.GetType() == typeof(TAs))
			{
				// If value is the correct type, then use it :)
				value = (TAs)(object)result;
			}
			else
			{
				// Reached when the runtime type differs from TAs, including subclasses. No
				// conversion is attempted.
				value = default(TAs);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Retrieves a value of a specific type from the list, or the default value.
		/// </summary>
		public static TAs GetAsOrDefault<TKey, TValue, TAs>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			return GetAsOrDefault<TKey, TValue, TAs>(dictionary, key, default(TAs));
		}

		/// <summary>
		/// Retrieves a value of a specific type from the list, or the specific <paramref name="defaultValue"/> if it can't be retrieved.
		/// </summary>
		public static TAs GetAsOrDefault<TKey, TValue, TAs>(this IDictionary<TKey, TValue> dictionary, TKey key, TAs defaultValue)
		{
			TValue result;

			if (!dictionary.TryGetValue(key, out result))
				return defaultValue;

			// Unlike TryGetValueAs, a stored default value returns defaultValue, not default(TAs).
			if (EqualityComparer<TValue>.Default.Equals(result, default(TValue)))
			{
				// If value is null then just null;
				return defaultValue;
			}

			// Only an exact runtime type match passes. Subclasses of TAs fall through to
			// defaultValue.
			if (result.GetType() == typeof(TAs))
			{
				// If value is the correct type, then use it :)
				return (TAs)(object)result;
			}

			return defaultValue;
		}

		/// <summary>
		/// Retrieves the value for the specified key, or the default value if no value exists for this key.
		/// </summary>
		public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			return dictionary.TryGetValue(key, out TValue value) ? value : default(TValue);
		}

		/// <summary>
		/// Retrieves the value for the specified key, or the <paramref name="defaultValue"/> if no value exists for this key.
		/// </summary>
		public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
		{
			return dictionary.TryGetValue(key, out TValue value) ? value : defaultValue;
		}

		/// <summary>
		/// Retrieves the value for the specified key as a string, or null if the key doesn't exist or the value isn't a string.
		/// </summary>
		public static string GetAsStringOrDefault<TKey>(this IDictionary<TKey, object> dictionary, TKey key)
		{
			if (!dictionary.TryGetValue(key, out object value))
				return default(string);

			// A stored null and a non-string value both give null.
			return value as string;
		}

		/// <summary>
		/// Retrieves the value for the specified key as a string, or the <paramref name="defaultValue"/> if the key doesn't exist or the value isn't a string.
		/// </summary>
		public static string GetAsString<TKey>(this IDictionary<TKey, object> dictionary, TKey key, string defaultValue)
		{
			if (!dictionary.TryGetValue(key, out object value))
				return defaultValue;

			// A stored null also gives defaultValue rather than null.
			return value as string ?? defaultValue;
		}

		/// <summary>
		/// Sets the value for the specified key and returns the same collection for fluent calls.
		/// </summary>
		public static IDictionary<TKey, TValue> Set<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			// Indexer assignment adds a missing key instead of throwing.
			dictionary[key] = value;
			return dictionary;
		}
	}
}
