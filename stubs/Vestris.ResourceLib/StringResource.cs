// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): string tables.
// Win32 keeps strings in blocks of 16: string id n lives in block n / 16 + 1.
using System.Collections.Generic;

namespace Vestris.ResourceLib
{
    public class StringResource : Resource
    {
        private readonly Dictionary<ushort, string> _strings = new Dictionary<ushort, string>();

        /// <summary>
        /// The block id: the numeric name of the resource
        /// </summary>
        public ushort BlockId
        {
            get { return (ushort)Name.Id; }
        }

        /// <summary>
        /// The strings of the block by their id
        /// </summary>
        public Dictionary<ushort, string> Strings
        {
            get { return _strings; }
        }

        public string this[ushort id]
        {
            set { _strings[id] = value; }
        }

        public static ushort GetBlockId(int stringId)
        {
            return (ushort)(stringId / 16 + 1);
        }
    }
}
