namespace update.Crm.Core.Contracts;
/// <summary>
/// The type of the compute requested.
/// </summary>
public enum ComputeDataType
{
	/// <summary>
	/// Compute all activity totals.
	/// </summary>
	Activity,
	/// <summary>
	/// Compute all campaign results relatively to the timeframe field.
	/// </summary>
	Campaign,
	/// <summary>
	/// Compute all Support costs for the companies relatively to the timeframe field.
	/// </summary>
	SupportInfo
}
