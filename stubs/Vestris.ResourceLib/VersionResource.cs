// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): version resources.
// AsmResolver's VersionInfoResource reads and writes the VS_VERSIONINFO; the members here read and change it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AsmResolver.IO;
using AsmResolver.PE.Win32Resources.Version;
using Vestris.ResourceLib.Kernel32;

namespace Vestris.ResourceLib
{
    public class VersionResource : Resource
    {
        private VersionInfoResource _info;

        public VersionResource() : base(ResourceTypes.RT_VERSION)
        {
        }

        public string FileVersion
        {
            get { return _info.FixedVersionInfo.FileVersion.ToString(); }
            set { _info.FixedVersionInfo.FileVersion = new Version(value); }
        }

        public string ProductVersion
        {
            get { return _info.FixedVersionInfo.ProductVersion.ToString(); }
            set { _info.FixedVersionInfo.ProductVersion = new Version(value); }
        }

        /// <summary>
        /// The version blocks (StringFileInfo, VarFileInfo) by key
        /// </summary>
        public Dictionary<string, ResourceTableHeader> Resources { get; } = new Dictionary<string, ResourceTableHeader>();

        internal override void Read(BinaryReader reader)
        {
            var data = new BinaryStreamReader(reader.ReadBytes((int)reader.BaseStream.Length));
            _info = VersionInfoResource.FromReader(ref data);
            foreach (var entry in _info.GetChildren())
            {
                var info = entry as AsmResolver.PE.Win32Resources.Version.StringFileInfo;
                // This stub turns any block other than StringFileInfo, such as VarFileInfo, into
                // an empty ResourceTableHeader. The real library gives a VarFileInfo object that
                // holds the block's translations.
                Resources[entry.Key] = info == null ? new ResourceTableHeader() : new StringFileInfo(info);
            }
        }

        internal override void Write(BinaryWriter writer)
        {
            _info.Write(new BinaryStreamWriter(writer.BaseStream));
        }
    }

    public class ResourceTableHeader
    {
    }

    public class StringFileInfo : ResourceTableHeader
    {
        internal StringFileInfo(AsmResolver.PE.Win32Resources.Version.StringFileInfo info)
        {
            Strings = info.Tables.ToDictionary(table => table.Key, table => new StringTable(table));
        }

        public Dictionary<string, StringTable> Strings { get; }
    }

    public class StringTable : ResourceTableHeader
    {
        internal StringTable(AsmResolver.PE.Win32Resources.Version.StringTable table)
        {
            Strings = table.Keys.ToDictionary(key => key, key => new StringTableEntry { Table = table, Key = key });
        }

        public Dictionary<string, StringTableEntry> Strings { get; }
    }

    /// <summary>
    /// A value of a string table, read from and written into the table
    /// </summary>
    public class StringTableEntry
    {
        internal AsmResolver.PE.Win32Resources.Version.StringTable Table;

        public string Key { get; set; }

        public string Value
        {
            get { return Table[Key]; }
            set { Table[Key] = value; }
        }
    }
}
