/*
 * One sort criterion: a field id, a direction and flags; false Descending sorts ascending.
 */
namespace update.Crm.Core.Contracts;
public class SortField
{
	public bool Descending;
	public int FieldId;
	public SortFieldFlags Flags;
}
