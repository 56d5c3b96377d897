/*
 * Message with type, source and text; the constructor sets InfoAreaIndex and FieldId to -1, not
 * zero.
 */
namespace update.Crm.Core.Contracts;
public class Message
{
	public int FieldId;
	public int InfoAreaIndex;
	public MessageType MessageType;
	public string Source;
	public string Text;

	public Message()
	{
		InfoAreaIndex = -1;
		FieldId = -1;
	}
}
