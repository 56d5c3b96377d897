/*
 * Turns an HttpCookieCollection into a CookieCollection by index, skipping null entries and
 * converting each cookie through ToCookie.
 */
#region Using Directives

using System.Net;
using System.Web;

#endregion

namespace update.Lib.Extensions
{
	public static class HttpCookieCollectionExtensions
	{
		public static CookieCollection ToCookieCollection(this HttpCookieCollection httpCookies)
		{
			var cookies = new CookieCollection();
			for (int index = 0; index < httpCookies.Count; index++)
			{
				var httpCookie = httpCookies.Get(index);
				if (httpCookie == null)
				{
					continue;
				}
				cookies.Add(httpCookie.ToCookie());
			}

			return cookies;
		}
	}
}
