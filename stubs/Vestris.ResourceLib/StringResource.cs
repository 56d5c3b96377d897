// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): string tables.
// Win32 keeps strings in blocks of 16: string id n lives in block n / 16 + 1, each string as its length and
// its UTF-16 characters (an empty slot: length 0).
using System.Collections.Generic;
using System.IO;
using System.Text;
using Vestris.ResourceLib.Kernel32;

namespace Vestris.ResourceLib
{
    public class StringResource : Resource
    {
        private readonly Dictionary<ushort, string> _strings = new Dictionary<ushort, string>();

        public StringResource() : base(ResourceTypes.RT_STRING)
        {
        }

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

        internal override void Read(BinaryReader reader)
        {
            for (int i = 0; i < 16; i++)
            {
                var text = Encoding.Unicode.GetString(reader.ReadBytes(2 * reader.ReadUInt16()));
                if (text.Length > 0)
                {
                    _strings[(ushort)((BlockId - 1) * 16 + i)] = text;
                }
            }
        }

        internal override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < 16; i++)
            {
                string text;
                _strings.TryGetValue((ushort)((BlockId - 1) * 16 + i), out text);
                writer.Write((ushort)(text ?? string.Empty).Length);
                writer.Write((text ?? string.Empty).ToCharArray());
            }
        }
    }
}
