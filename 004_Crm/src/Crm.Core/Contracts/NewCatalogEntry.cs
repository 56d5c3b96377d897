using System;
using System.Linq;

namespace update.Crm.Core.Contracts;
/// <summary>
/// Properties for one new Catalog entry in one language.
/// </summary>
public class NewCatalogEntry
{
	/// <summary>
	/// Optional entry name (unique).
	/// </summary>
	public string ExternalKey;
	/// <summary>
	/// Language identifier.
	/// </summary>
	public Language Language;
	/// <summary>
	/// True if the entry should not be usable for updates (but queries).
	/// </summary>
	public bool Lock;
	/// <summary>
	/// Entry numeric value.
	/// </summary>
	public int NumericValue;
	/// <summary>
	/// Parent entry's numeric value (may be -1 for no parent)
	/// </summary>
	public int ParentNumericValue;
	/// <summary>
	/// Action Field  2, reserved; set to -1 for no value
	/// </summary>
	public int ParentNumericValue2;
	/// <summary>
	/// Entry sort number.
	/// </summary>
	public int SortNumber;
	/// <summary>
	/// Tenant number for which the entry should be created.
	/// </summary>
	public int TenantNo;
	/// <summary>
	/// Entry text.
	/// </summary>
	public string TextValue;
	/// <summary>
	/// A description text of the entry that can be empty.
	/// </summary>
	public string Description;
	/// <summary>
	/// UTC time from when the Catalog entry shall be valid (UTCTime.MinValue = always valid).
	/// </summary>
	public DateTime ValidFrom;
	/// <summary>
	/// UTC time from when the Catalog entry is no longer valid (UTCTime.MaxValue = valid forever).
	/// </summary>
	public DateTime ValidUntil;
}
