/*
 * Trigger definition (name, table, number) and trigger instance data: token, parameters, current,
 * old, parent and listed records.
 */
using System.Collections.Generic;

namespace update.miratra
{
    public class mmTriggerDefinition
    {
        public string Name;
        public string TableId;
        public int Fnr;
    }

    public class mmTrigger
    {
        public string Token;
        /// <summary>
        /// mmHttpClient reads key 2 as the URL and keys 3 and up as query entries.
        /// </summary>
        public Dictionary<int, string> Parameters;
        public mmRecord Record; // Old/New
        public mmRecord OldRecord; // Old
        public mmRecord ParentRecord;
        public List<mmRecord> Records;

        public mmTrigger()
        {
            this.Record = new mmRecord(); // Old/New
        }
    }
}
