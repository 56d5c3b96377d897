using update.Lib.Contracts.Cryptography;

namespace update.Lib.Cryptography
{
	/// <summary>
	/// Base of the authentication ticket builders: the cryptography settings that the tickets are made with
	/// (a new <see cref="CryptographySettings"/>, without expiration, until others are set).
	/// </summary>
	public abstract class TicketBuilder
	{
		private ICryptographySettings _settings = new CryptographySettings();

		public ICryptographySettings Settings
		{
			get { return _settings; }
			set { _settings = value; }
		}
	}
}
