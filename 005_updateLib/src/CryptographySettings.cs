/*
 * Holds a validation key, a 192-bit decryption key, an initialization vector and an expiration.
 * CreateDefault fills them from built-in hex values, and Create fills them from attributes of an
 * XML element. Both paths end with a 16-byte initialization vector when none was set. Clone
 * returns a deep copy, so changing its arrays leaves the source untouched.
 */
using System;
using System.Xml.XPath;
using update.Lib.Xml;
using update.Lib.Parse;
using update.Lib.Contracts.Cryptography;


namespace update.Lib.Cryptography
{
	public class CryptographySettings : ICryptographySettings, ICloneable
	{
		public byte[] ValidationKey	{ get; set; }

		public byte[] DecryptionKey192Bits { get; set; }

		public byte[] InitializationVector { get; set; }

		public TimeSpan Expiration { get; set; }

		/// <summary>
		/// Each array is copied into a new buffer; all three arrays must be non-null, since their
		/// Length is read before copying.
		/// </summary>
		public object Clone( )
		{
			var clone = new CryptographySettings();
			clone.ValidationKey = new byte[ValidationKey.Length];
			clone.DecryptionKey192Bits = new byte[DecryptionKey192Bits.Length];
			clone.InitializationVector = new byte[InitializationVector.Length];
			clone.Expiration = Expiration;

			Buffer.BlockCopy( ValidationKey, 0, clone.ValidationKey, 0, ValidationKey.Length );
			Buffer.BlockCopy( DecryptionKey192Bits, 0, clone.DecryptionKey192Bits, 0, DecryptionKey192Bits.Length );
			Buffer.BlockCopy( InitializationVector, 0, clone.InitializationVector, 0, InitializationVector.Length );
			return clone;
		}

		public void CreateDefault( )
		{
			ValidationKey = ParserTools.FromHexString( "<DEFAULT_VALIDATION_KEY_HEX>" );
			DecryptionKey192Bits = ParserTools.FromHexString( "<DEFAULT_DECRYPTION_KEY_HEX>" );
			Expiration = TimeSpan.FromHours( 1 );
			CreateDefaultInitialVector( );
		}

		public void Create( XPathNavigator navigator )
		{
			if( navigator == null )
				throw new ArgumentNullException( nameof( navigator ) );

			string validationKey = navigator.GetAttribute( "validationKey", string.Empty );
			ValidationKey = ParserTools.FromHexString( validationKey );

			string decryptionKey = navigator.GetAttribute( "decryptionKey", string.Empty );
			DecryptionKey192Bits = ParserTools.FromHexString( decryptionKey );

			// A missing or empty expiration attribute keeps the current Expiration. Otherwise
			// TimeSpan.Parse reads it, so "01:30:00" gives 90 minutes and a malformed value throws
			// FormatException.
			string expirationTime = navigator.GetAttribute( "expiration", string.Empty );
			if( string.IsNullOrEmpty( expirationTime ) == false )
				Expiration = TimeSpan.Parse( expirationTime );

			// An existing vector is kept, so calling Create on already configured settings does
			// not reset it.
			if (InitializationVector == null)
				CreateDefaultInitialVector();
		}

		private void CreateDefaultInitialVector()
		{
			// ASCII bytes are copied into a 16-byte buffer: a longer string is cut at 16 bytes,
			// and a shorter one leaves trailing zero bytes.
			var vector = System.Text.Encoding.ASCII.GetBytes("mmAuthenticationTicket");
			this.InitializationVector = new byte[16];
			for (int i = 0; i < this.InitializationVector.Length; i++)
			{
				if (i >= vector.Length)
					break;

				this.InitializationVector[i] = vector[i];
			}
		}
	}
}
