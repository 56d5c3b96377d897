using System.Globalization;
using update.Lib.Contracts.Annotations;

namespace update.Crm.Core.Contracts;
/// <summary>
/// A reference to a Certificate
/// </summary>
/// <remarks>
/// Subject=Content, Issuer=Name
/// </remarks>
public class CertificateReference
{
	/// <summary>
	/// What store to retrieve the cert from, leave empty to use the store of the current user.
	/// </summary>
	/// <remarks>
	/// Examples: WMRoot or WMGroup:One or WUUsers:Two
	/// </remarks>
	public string Store { get; set; }

	/// <summary>
	/// What part of the certificate to search for
	/// </summary>
	public string Value { get; set; }

	/// <summary>
	/// What type of value this object holds
	/// </summary>
    public CertificateValueType ValueType { get; set; }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
	public override string ToString() => Store != null ? string.Format(CultureInfo.CurrentCulture, "Certificate({0},{1} stored in {2})", ValueType, Value ?? "<null>", Store) : string.Format(CultureInfo.CurrentCulture, "Certificate({0},{1})", ValueType, Value ?? "<null>");
}
