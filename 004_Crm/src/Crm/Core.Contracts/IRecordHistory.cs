/*
 * Returns the history items of one record.
 */
using System.Collections.Generic;

namespace update.Crm.Core.Contracts
{
    public interface IRecordHistory
    {
        ICollection<RecordHistoryItem> Get(int infoAreaIndex, long recordId);
    }
}
