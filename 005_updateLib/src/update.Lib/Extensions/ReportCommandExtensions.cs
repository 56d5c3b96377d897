/*
 * Looks up report argument values. The command's own values come first, then the caller's
 * fallback, then the report argument's default, then the command's default values.
 */
namespace update.Lib.Extensions
{
	using System;
	using System.Globalization;

	using Contracts.Reporting;

	public static class ReportCommandExtensions
	{
		public static object GetArgumentValue(this IReportCommand command, string name)
		{
			object value;
			// Here T is inferred as object. Found-but-null values return true, so the null check
			// below tells them apart from undefined names.
			if (!TryGetArgumentValue(command, name, out value))
			{
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Argument '{0}' is not defined.", name));
			}
			if(value == null)
			{
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "No value was defined for argument '{0}'", name));
			}
			return value;
		}

		public static bool TryGetArgumentValue<T>(this IReportCommand command, string name, out T value) where T : class
		{
			return TryGetArgumentValue(command, name, default(T), out value);
		}

		public static bool TryGetArgumentValue<T>(this IReportCommand command, string name, T reportValue, out T value) where T : class
		{
			object val;
			if (command.ArgumentValues.TryGetValue(name, out val))
			{
				// The cast throws InvalidCastException when the stored value is not a T.
				value = (T)val;
				return true;
			}

			if (reportValue != null)
			{
				value = reportValue;
				return true;
			}

			IReportArgument arg;
			if (command.Report.Arguments.TryGetValue(name, out arg))
			{
				// A declared argument ends the search even when its DefaultValue is null, so
				// DefaultArgumentValues is consulted only for names the report does not declare.
				value = (T)arg.DefaultValue;
				return true;
			}

			if (command.DefaultArgumentValues.TryGetValue(name, out val))
			{
				value = (T)val;
				return true;
			}

			value = default(T);
			return false;
		}
	}
}
