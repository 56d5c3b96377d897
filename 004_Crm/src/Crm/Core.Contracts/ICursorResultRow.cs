/*
 * One cursor result row: the info area it belongs to, the record id and the field values as
 * strings.
 */
namespace update.Crm.Core.Contracts
{
    public interface ICursorResultRow
    {
        int InfoAreaIndex { get; }
        long RecordId { get; }
        string[] Values { get; }
    }
}
