/*
 * Returns the last lastCount field entries for one record.
 */
namespace update.Crm.Core.Contracts
{
    public interface ILastFieldsFactory
    {
        LastFieldsDictionary GetLastFields(int infoAreaIndex, long recordId, int lastCount);
    }
}
