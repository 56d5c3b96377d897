/*
 * Builds encrypted login tickets and reads stored credentials. GetCredentials loads an XML file,
 * optionally decrypts it with a key container, and returns the first user of a given type.
 * CreateTicket7 joins random padding, a UTC timestamp, the user name and the password into a
 * semicolon-separated string. It encrypts that string with RC2 under a fixed secret key and
 * returns it Base64-encoded with a leading tilde. Whether a timestamp is included depends on
 * Settings.Expiration from the base class.
 */
using System;
using System.Xml;
using update.Lib.Xml;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Web.Security;
using Ralsano.Security.Cryptography;
using update.Lib.Parse;


namespace update.Lib.Cryptography
{
	public class UTCAuthenticationTicket : TicketBuilder
	{

#region User Credentials

		public static update.Lib.Contracts.ICredentials GetCredentials( string fileName, string keyContainer, string userType )
		{
			XmlDocument xmlDoc = new XmlDocument( );
			xmlDoc.Load( fileName );
			if( string.IsNullOrEmpty( keyContainer ) == false )
				Ralsano.Security.Cryptography.EncryptedXmlTools.Decrypt( xmlDoc, keyContainer );

			// Matches the first User element whose type attribute equals userType and that has
			// both Name and Password child elements; no match or an empty name yields null.
			string xpath = string.Concat( @"//User[@type='", userType, @"' and Name and Password]" );
			XmlNode userNode = xmlDoc.SelectSingleNode( xpath );
			if( userNode == null )
				return null;

			string userName = userNode.GetElementText( "Name" );
			if( string.IsNullOrEmpty( userName ) )
				return null;
			string userPassword = userNode.GetElementText( "Password" );

			return new update.Lib.Contracts.Credentials() { UserName = userName, Password = userPassword };
		}

#endregion


		public string CreateTicket7( string userName, string password )
		{
			// Iterations 0 makes GetSecretKey return the fixed key bytes directly, so the reverse
			// flag has no effect here.
			return CreateTicket( userName, password, true, 128, 0, false );
		}

		private string CreateTicket( string userName, string password, bool isUnicode, int keySize, int iterations, bool reverse )
		{
			if( userName == null )
				throw new ArgumentNullException( nameof( userName ) );

			RC2 descryptoServiceProvider = RC2.Create( );
			descryptoServiceProvider.KeySize = keySize;
			descryptoServiceProvider.EffectiveKeySize = keySize;
			descryptoServiceProvider.Padding = PaddingMode.PKCS7;

			password = password ?? string.Empty;

			string date = GetUtcDate( );

			// Generate Random string
			int maximumTicketLength = ( isUnicode == true ? 256 : 512 );
			// This sets the budget for the plain ticket: Unicode gives 256*3/4 = 192, minus two
			// 8-byte RC2 blocks, leaving 176. The 4 subtracted next matches the separators between
			// the five joined values. With user "admin", an 8-character password and a
			// 19-character date, 176-4-5-8-19 = 140 random characters, split 70 and 70; an odd 141
			// would split 70 and 71.
			maximumTicketLength = maximumTicketLength * 3 / 4;
			maximumTicketLength -= ( descryptoServiceProvider.BlockSize / 8 ) * 2; // practice shows the blocksize to be the IV length

			int randomStringLength = maximumTicketLength - 4 - userName.Length - password.Length - date.Length;
			// When the fields alone exceed the budget, 16 random characters are used instead,
			// split 8 and 8.
			if( randomStringLength < 0 )
				randomStringLength = 16;

			int randomStringLength1 = randomStringLength / 2;
			int randomStringLength2 = randomStringLength - randomStringLength1;

			string randomString1 = RandomString.Generate( randomStringLength1 );
			string randomString2 = RandomString.Generate( randomStringLength2 );

			var csvWriter = new Csv( ";" );
			string ticket = csvWriter.JoinValues( randomString1, date, userName, password, randomString2 );
			
			// 7. Convert the string to a byte array to be encrypted. 
			byte[] dataToEncrypt = ( isUnicode == true ? Encoding.Unicode.GetBytes( ticket ) : Encoding.ASCII.GetBytes( ticket ) );

			// 8. Create the FormsAuthenticationTicket encryption key.
			byte[ ] secretKey = GetSecretKey( keySize, iterations, reverse );
			ICryptoTransform encryptor = descryptoServiceProvider.CreateEncryptor( secretKey, new byte[ 8 ] );

			// 9. Encrypt the ticket (byte array) using the secret key. 
			byte[ ] encryptedTicket = encryptor.TransformFinalBlock( dataToEncrypt, 0, dataToEncrypt.Length );
			// 10. Create and return a string representation of the encrypted FormsAuthenticationTicket. 
			return "~" + Convert.ToBase64String( encryptedTicket );
		}

		private static byte[] GetSecretKey( int keySize, int iterations, bool reverse )
		{
			byte[] output;
			byte[] inputKey = ParserTools.FromHexString( "<TICKET_SECRET_KEY_HEX>" );
			if( iterations > 0 )
			{
				byte[] result;
				// Deterministcally generate the secret key.
				using( PasswordDeriveBytes key = new PasswordDeriveBytes( inputKey, null, "MD5", iterations ) )
				{
					var IV = new byte[ 8 ];
					result = key.CryptDeriveKey( "RC2", "MD5", keySize, IV );
				}
				// Reversal flips the byte order, so derived bytes 01 02 03 become 03 02 01.
				if( reverse )
				{
					// Reverse the key
					output = new byte[ result.Length ];
					for( int i = result.Length - 1, k = 0; i >= 0; i--, k++ )
						output[ k ] = result[ i ];
				}
				else
					output = result;
			}
			else
				output = inputKey;

			return output;
		}

		private string GetUtcDate( )
		{
			// A zero Expiration leaves the date field empty, which also frees its 19 characters
			// for random padding.
			if( Settings.Expiration == TimeSpan.Zero )
				return string.Empty;

			DateTime utcNow = DateTime.Now.ToUniversalTime( );
			return utcNow.ToString( @"yyyy\-MM\-dd\THH\:mm\:ss" );
		}
	}
}
