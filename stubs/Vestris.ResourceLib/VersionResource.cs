// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): version resources.
using System.Collections.Generic;

namespace Vestris.ResourceLib
{
    public class VersionResource : Resource
    {
        public string FileVersion { get; set; }

        public string ProductVersion { get; set; }

        /// <summary>
        /// The version blocks (StringFileInfo, VarFileInfo) by key
        /// </summary>
        public Dictionary<string, ResourceTableHeader> Resources { get; } = new Dictionary<string, ResourceTableHeader>();
    }

    public class ResourceTableHeader
    {
    }

    public class StringFileInfo : ResourceTableHeader
    {
        public Dictionary<string, StringTable> Strings { get; } = new Dictionary<string, StringTable>();
    }

    public class StringTable : ResourceTableHeader
    {
        public Dictionary<string, StringTableEntry> Strings { get; } = new Dictionary<string, StringTableEntry>();
    }

    public class StringTableEntry
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
