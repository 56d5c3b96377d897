/*
 * Converts counts to bytes. Checked arithmetic makes 2048.Megabytes() throw OverflowException.
 */
namespace update.Lib.Extensions
{
	public static class NumberExtensions
	{
		public static int Megabytes(this int number)
		{
			return checked(number.Kilobytes() * 1024);
		}

		public static int Kilobytes(this int number)
		{
			return checked(number * 1024);
		}
	}
}
