/*
 * Field holder for a document's key, name, content type and size in bytes.
 */
namespace update.Crm.Core.Contracts;
public class DocumentInfo
{
	public string ContentType;

	public string DocumentKey;

	public string DocumentName;

	public long SizeInBytes;
}
