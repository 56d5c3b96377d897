using System.Collections.Generic;

namespace update.Crm.Core.Contracts;
/// <summary>
/// Report transformation.
/// </summary>
public class ReportTransformation
{
	/// <summary>
	/// Name of transform.
	/// </summary>
	public string Name;
	/// <summary>
	/// The type of the Name member.
	/// </summary>
	public StorageNameType NameType;
	/// <summary>
	/// Collection of strings to pass to transformation as parameters.
	/// </summary>
	public IDictionary<string, string> Parameters;
}
