/*
 * One info area change: its id, an operation, and the list of field changes for it.
 */
using System.Collections.Generic;

namespace update.Crm.Core.Contracts.DataModel
{
    public class InfoAreaUpdateRequest
    {
        public string InfoAreaId;

        public UpdateOperation Operation;

        public IList<FieldUpdateRequest> Fields;
    }
}
