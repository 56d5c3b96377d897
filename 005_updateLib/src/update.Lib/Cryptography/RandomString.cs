using System.Security.Cryptography;
using System.Text;

namespace update.Lib.Cryptography
{
	/// <summary>
	/// Makes strings of random letters and digits with a cryptographic random number generator.
	/// </summary>
	public static class RandomString
	{
		private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		public static string Generate(int length)
		{
			var bytes = new byte[length];
			using (var random = new RNGCryptoServiceProvider())
			{
				random.GetBytes(bytes);
			}

			var result = new StringBuilder(length);
			foreach (byte b in bytes)
				result.Append(Characters[b % Characters.Length]);

			return result.ToString();
		}
	}
}
