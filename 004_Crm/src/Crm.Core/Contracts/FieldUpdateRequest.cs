/*
 * One field change in a data model update: field id, operation and label texts.
 */
namespace update.Crm.Core.Contracts.DataModel;

public class FieldUpdateRequest
{
	public int FieldId;

	public UpdateOperation Operation;

	public LocalizedTexts Label;
}
