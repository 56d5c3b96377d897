using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;


namespace update.Lib.Cryptography
{
	public static class Rijndael
	{
		private const int BitsPerByte = 8;


		/// <summary>
		/// Decrypt must be given the same passphrase, salt, hash name, iteration count, IV and key
		/// size, or it fails or yields garbage.
		/// </summary>
		public static string Encrypt( string plaintext, string passphrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize )
		{
			// The IV must encode to 16 ASCII bytes to match the default 128-bit block size, or
			// CreateEncryptor throws.
			var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
			var saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
			// Convert our plaintext into a byte array.
			// Let us assume that plaintext contains UTF8-encoded characters.
			byte[]	plainTextBytes = Encoding.UTF8.GetBytes( plaintext );
			byte[]	keyBytes;
			using( var pdb = new PasswordDeriveBytes( passphrase, saltValueBytes, hashAlgorithm, passwordIterations ) )
				keyBytes = pdb.GetBytes( keySize / BitsPerByte );

			ICryptoTransform encryptor;
			using( var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC } )
				encryptor = symmetricKey.CreateEncryptor( keyBytes, initVectorBytes );

			//create our output stream that will hold the encrypted bytes
			using( var ms = new MemoryStream( ) )
			{
				//create a crypto stream that puts our outputStream into CryptoMode.Write mode
				using( var cs = new CryptoStream( ms, encryptor, CryptoStreamMode.Write ) )
				{
					//write our encrypted data to the underlying source, which is our MemoryStream "outputStream", using CryptoStream
					cs.Write( plainTextBytes, 0, plainTextBytes.Length );
					// Writes the final padded block; without it ms.ToArray would miss the last
					// block.
					cs.FlushFinalBlock( );

					// convert our underlying MemoryStreams to a Base64 string
					return Convert.ToBase64String( ms.ToArray( ) );
				}
			}
		}

		public static string Decrypt( string cipherText, string passphrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize )
		{
			var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
			var saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
			// Convert our cipherText into a byte array
			byte[]	encryptedTextBytes = Convert.FromBase64String( cipherText );

			byte[]	keyBytes;
			using( var pdb = new PasswordDeriveBytes( passphrase, saltValueBytes, hashAlgorithm, passwordIterations ) )
				keyBytes = pdb.GetBytes( keySize / BitsPerByte );

			ICryptoTransform decryptor;
			using( var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC } )
				decryptor = symmetricKey.CreateDecryptor( keyBytes, initVectorBytes );

			//create our memory stream, using the array cipherText as the source
			using( var ms = new MemoryStream( encryptedTextBytes ) )
			{
				//create our crypto stream, with a READ mode.
				using( var cs = new CryptoStream( ms, decryptor, CryptoStreamMode.Read ) )
				{
					// With padding, the plaintext is never longer than the ciphertext, so this
					// buffer always fits.
					var plainTextBytes = new byte[encryptedTextBytes.Length];
					int decryptedByteCount = 0, read;
					// Read can return fewer bytes than asked, so the loop runs until it returns 0.
					while( ( read = cs.Read( plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount ) ) > 0 )
						decryptedByteCount += read;
					return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
				}
			}
		}
	}
}
