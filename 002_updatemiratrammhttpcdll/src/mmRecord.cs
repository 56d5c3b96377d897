/*
 * A record identified by table and record id, with integer-keyed fields that start empty.
 */
using System.Collections.Generic;

namespace update.miratra
{
    public class mmRecord
    {
        public string TableId;
        public long RecordId;
        public Dictionary<int, mmField> Fields;

        public mmRecord()
        {
            this.Fields = new Dictionary<int, mmField>();
        }
    }
}
