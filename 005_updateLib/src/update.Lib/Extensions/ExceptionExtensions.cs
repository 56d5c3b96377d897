/*
 * Helpers for classifying and walking exceptions: two of them follow the InnerException chain, one
 * checks for cancellation recursively through AggregateException, and one invokes a stack-trace
 * hook found by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Extensions
{
	public static class ExceptionExtensions
	{
		/// <summary>
		/// Looked up once through reflection; stays null when Exception has no such non-public
		/// instance method, and TryPreserverStackTrace then does nothing but return ex.
		/// </summary>
		private static readonly MethodInfo _internalPreserveStackTraceMethod = typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.NonPublic | BindingFlags.Instance);

		public static bool IsCorruptingState(this Exception ex)
		{
			for (Exception current = ex; current != null; current = current.InnerException)
			{
				if (current is AccessViolationException || current is StackOverflowException)
					return true;

				// An SEHException counts only when CanResume reports false; a resumable one lets
				// the walk continue to the next inner exception.
				if (current is SEHException exception)
				{
					if (!exception.CanResume())
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Preserves the stack trace if the private InternalPreserveStackTrace method is known (returns the same <see cref="Exception"/> instance for chaining/convenience).
		/// </summary>
		public static Exception TryPreserverStackTrace(this Exception ex)
		{
			if (_internalPreserveStackTraceMethod != null)
				_internalPreserveStackTraceMethod.Invoke(ex, null);

			return ex;
		}

		[NotNull]
		public static IEnumerable<Exception> AsEnumerable(this Exception ex)
		{
			while (ex != null)
			{
				yield return ex;
				ex = ex.InnerException;
			}
		}

		public static bool IsCanceledException([CanBeNull] this Exception ex)
		{
			if (ex == null)
				return false;
			if (ex is TaskCanceledException || ex is OperationCanceledException)
				return true;
			// An aggregate is a cancellation only if every inner exception is one, checked
			// recursively; All returns true for an empty inner list.
			if (ex is AggregateException aggregate && aggregate.InnerExceptions != null)
				return aggregate.InnerExceptions.All(e => e.IsCanceledException());

			return false;
		}
	}
}
