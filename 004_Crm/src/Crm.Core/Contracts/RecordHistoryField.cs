/*
 * One field in a history entry, with old and new values, each as a raw and a plain string.
 */
namespace update.Crm.Core.Contracts;
public class RecordHistoryField
{
	public int Id;
	public string OldRawValue;
	public string OldValue;
	public string RawValue;
	public string Value;
}
