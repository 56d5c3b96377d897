/*
 * Trigger outcome: a success flag, messages, changed fields and changed trigger records.
 */
namespace update.Crm.Core.Contracts;
public class TriggerResult
{
	public WriteCursorField[] ChangedFields;

	public ChangedTriggerRecord[] ChangedTriggerRecords;

	public Message[] Messages;

	public bool Success;
}
