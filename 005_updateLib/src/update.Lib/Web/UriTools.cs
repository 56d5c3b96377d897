using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace update.Lib.Web
{
    /// <summary>
    /// Builds URLs from a base, a relative path and parameters.
    /// </summary>
    public static class UriTools
    {
        /// <summary>
        /// Appends <paramref name="path"/> to <paramref name="baseUrl"/> with one slash between.
        /// </summary>
        public static string Combine(string baseUrl, string path)
        {
            if (string.IsNullOrEmpty(path))
                return baseUrl;
            return baseUrl.TrimEnd('/') + "/" + path.TrimStart('/');
        }

        /// <summary>
        /// Formats parameters URL-encoded (name=value&amp;...): a string as it is, a dictionary by its entries,
        /// another object by its public properties; null values are left out.
        /// </summary>
        public static string FormatParameters(object parameters)
        {
            if (parameters == null || parameters is string)
                return (string)parameters;

            var dictionary = parameters as IDictionary;
            IEnumerable<KeyValuePair<string, object>> pairs = dictionary != null
                ? dictionary.Keys.Cast<object>().Select(k => new KeyValuePair<string, object>(Convert.ToString(k, CultureInfo.InvariantCulture), dictionary[k]))
                : parameters.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0)
                    .Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(parameters, null)));

            return string.Join("&", pairs.Where(p => p.Value != null)
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// Appends a query to <paramref name="url"/>, after its own query if it has one.
        /// </summary>
        public static string CombineWithParameters(string url, string query)
        {
            if (string.IsNullOrEmpty(query))
                return url;
            return url + (url.IndexOf('?') < 0 ? "?" : "&") + query;
        }
    }
}
