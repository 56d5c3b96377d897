/*
 * Copies the expiry, name, path, secure flag and value of an HttpCookie into a new Cookie. No
 * other property is carried over.
 */
#region Using Directives

using System.Net;
using System.Web;

#endregion

namespace update.Lib.Extensions
{
	public static class HttpCookieExtensions
	{
		public static Cookie ToCookie(this HttpCookie httpCookie)
		{
			return new Cookie
			{
				Expires = httpCookie.Expires,
				Name = httpCookie.Name,
				Path = httpCookie.Path,
				Secure = httpCookie.Secure,
				Value = httpCookie.Value
			};
		}
	}
}
