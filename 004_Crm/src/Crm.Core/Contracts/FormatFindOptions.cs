/*
 * Format search options; the constructor defaults scope to Private and FormatType to -1, not zero.
 */
namespace update.Crm.Core.Contracts;
public class FormatFindOptions
{
	public int[] FieldIds;
	public string Filter;

	public FormatScope FormatScope;

	public int FormatType;
	public int MaxResults;

	public FormatFindOptions()
	{
		FormatScope = FormatScope.Private;
		FormatType = -1;
	}
}
