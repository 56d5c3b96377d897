/*
 * Loads a cookie header string into a CookieContainer for a URI. Each semicolon becomes a comma,
 * so SetCookies reads each piece as a separate cookie. A blank string does nothing.
 */
#region Using Directives

using System;
using System.Net;
using update.Lib.Contracts.Annotations;

#endregion

namespace update.Lib.Extensions
{
	public static class CookieContainerExtensions
	{
		public static void SetHeaderCookies(this CookieContainer cookieContainer, [NotNull] Uri uri, string headerCookies)
		{
			if (uri == null)
			{
				throw new ArgumentNullException("uri");
			}

			if (string.IsNullOrWhiteSpace(headerCookies))
			{
				return;
			}

			cookieContainer.SetCookies(uri, headerCookies.Replace(';', ','));
		}
	}
}
