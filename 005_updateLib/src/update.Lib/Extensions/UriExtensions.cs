using System;
using System.Collections.Generic;
using System.Net;

namespace update.Lib.Extensions
{
	public static class UriExtensions
	{
		public static IEnumerable<string> GetPathSegments(this Uri uri)
		{
			if (uri == null)
				yield break;

			// AbsolutePath throws for relative URIs, so those are split using their string form.
			string path = uri.IsAbsoluteUri
				? uri.AbsolutePath
				: uri.ToString();

			string[] parts = path.TrimStart('/')
				.Split('/');

			foreach (string s in parts)
				yield return WebUtility.UrlDecode(s);
		}
	}
}
