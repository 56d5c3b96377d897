using System.Text;

namespace update.Lib.Web.Css
{
	internal static class StringBuilderExtensions
	{
		#region Methods

		/// <summary>
		/// This is an exact, ordinal, case-sensitive match. It is false for a null or empty builder
		/// even when value is empty.
		/// </summary>
		public static bool IsEqualTo(this StringBuilder sb, string value)
		{
			return StartsWith(sb, value) && sb.Length == value.Length;
		}

		public static bool StartsWith(this StringBuilder sb, string value)
		{
			if (sb == null || sb.Length <= 0)    // ... if nothing in my sb, then no format can start with it
				return false;

			if (value.Length > sb.Length)      // value can't be longer than my sb!
				return false;

			for (var n = 0; n < value.Length; n++)
				if (sb[n] != value[n])
					return false;

			return true;
		}

		#endregion
	}
}
