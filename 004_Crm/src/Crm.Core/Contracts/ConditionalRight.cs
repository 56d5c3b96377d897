namespace update.Crm.Core.Contracts;
public class ConditionalRight
{
	public int ErrorCode;

	/// <summary>
	/// If zero for infoarea rights, then fieldid is empty too
	/// </summary>
	public int FieldId { get; set; }

	public string FormatName { get; set; }

	public string Message { get; set; }

	/// <summary>
	/// Reason is a ConditionalRightReason flags value, so several bits may be set.
	/// </summary>
	public ConditionalRightReason Reason { get; set; }
}
