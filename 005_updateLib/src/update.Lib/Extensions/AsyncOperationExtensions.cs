/*
 * Adds a parameterless Wait that blocks on an asynchronous operation with no time limit, using the
 * -1 millisecond infinite timeout.
 */
using System;

namespace update.Lib.Extensions
{
	using Contracts;

	public static class AsyncOperationExtensions
	{
		static readonly TimeSpan _infinite = TimeSpan.FromMilliseconds(-1);

		public static void Wait(this IAsyncOperation asyncOperation)
		{
			asyncOperation.Wait(_infinite);
		}
	}
}
