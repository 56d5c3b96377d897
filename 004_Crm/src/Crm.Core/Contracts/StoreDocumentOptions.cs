namespace update.Crm.Core.Contracts;
/// <summary>
/// Options for creating a document using CRM.
/// </summary>
public class StoreDocumentOptions
{
	/// <summary>
	/// Content type override or empty to automatically determine.
	/// </summary>
	public string ContentType;

	/// <summary>
	/// Optional certificate reference for encrypting.
	/// </summary>
	public CertificateReference EncryptionCertificate;

	/// <summary>
	/// Optional signing certificate reference.
	/// </summary>
	public CertificateReference SigningCertificate;

	/// <summary>
	/// If set, rights will not be checked.
	/// </summary>
	public bool DoNotCheckRights;
}
