namespace update.Crm.Core.Contracts;
/// <summary>
/// Options for reading a document using CRM.
/// </summary>
public class ReadDocumentOptions
{
	/// <summary>
	/// When set, the document shall be decrypted, using the EncryptionCertificate.
	/// </summary>
	public bool Decrypt;

	/// <summary>
	/// Optional certificate reference for decrypting.
	/// </summary>
	public CertificateReference EncryptionCertificate;

	/// <summary>
	/// Optional signing certificate reference for decrypting.
	/// </summary>
	public CertificateReference SigningCertificate;

	/// <summary>
	/// If set, rights will not be checked.
	/// </summary>
	public bool DoNotCheckRights;
}
