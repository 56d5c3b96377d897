/*
 * Turns a NameValueCollection into a string dictionary or a URL query string; a null collection
 * yields null and an empty string respectively.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using update.Lib.Contracts.Annotations;
using System.Linq;
using System.Globalization;

namespace update.Lib.Extensions
{
	public static class NameValueCollectionExtensions
	{
		[CanBeNull]
		public static IDictionary<string, string> ToDictionary(this NameValueCollection collection)
		{
			if (collection == null)
				return null;

			Dictionary<string, string> dictionary = new Dictionary<string, string>();

			// Null keys are skipped, and the indexer gives one string per key, comma-joining
			// multiple values.
			foreach (string key in collection.AllKeys)
				if (key != null)
					dictionary[key] = collection[key];

			return dictionary;
		}

		[NotNull]
		public static string ToQueryString(this NameValueCollection collection)
		{
			if (collection == null)
				return string.Empty;

			// Each value of a key becomes its own encoded pair, so key a with values 1 and 2 gives
			// a=1 and a=2.
			IEnumerable<string> parameters = collection.AllKeys
													   .SelectMany(
															key => collection.GetValues(key),
															(key, value) => string.Format(CultureInfo.InvariantCulture, "{0}={1}",
																						  HttpUtility.UrlEncode(key),
																						  HttpUtility.UrlEncode(value)));

			return "?" + parameters.Join("&");
		}
	}
}
