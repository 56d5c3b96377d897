namespace update.Crm.Core.Contracts;
/// <summary>
/// Specifies the scope that shall be evaluated in a CertificateReference
/// </summary>
public enum CertificateValueType
{
	/// <summary>
	/// Subject, e.g. CN=WWW
	/// </summary>
	Subject,

	/// <summary>
	/// Issuer, e.g. CN=Me
	/// </summary>
	Issuer,

	/// <summary>
	/// The filename of the certificate.
	/// </summary>
	Filename
}
