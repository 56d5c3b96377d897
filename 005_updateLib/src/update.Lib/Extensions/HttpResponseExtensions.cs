/*
 * Sets a response's status description as one line of at most 512 characters. The HttpResponse
 * overload wraps the response so both overloads share one body.
 */
#region Using Directives

using System;
using System.Web;

#endregion

namespace update.Lib.Extensions
{
	public static class HttpResponseExtensions
	{
		public const int MaxStatusDescriptionLength = 512;

		public static void SetStatusDescription(this HttpResponse response, string description)
		{
			SetStatusDescription(new HttpResponseWrapper(response), description);
		}

		public static void SetStatusDescription(this HttpResponseBase response, string description)
		{
			if (description != null)
			{
				// Carriage returns are dropped and each line feed becomes two spaces, so the
				// description stays on one line.
				description = description.Replace("\r", string.Empty).Replace("\n", "  ");
			}

			if (description != null && description.Length > MaxStatusDescriptionLength)
			{
				// 509 characters plus "..." gives exactly MaxStatusDescriptionLength. A null
				// description is assigned unchanged.
				response.StatusDescription = description.Substring(0, MaxStatusDescriptionLength-3) + "...";
			}
			else
			{
				response.StatusDescription = description;
			}
		}
	}
}
