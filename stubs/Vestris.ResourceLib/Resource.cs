// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): a resource and its id.
// It reads and writes a module's resource directory through AsmResolver.PE.Win32Resources: SaveTo rebuilds the
// directory with this resource in it into a section .rsrc2 of the module, which the resource data directory points at.
using System.IO;
using System.Linq;
using System.Text;
using AsmResolver;
using AsmResolver.PE;
using AsmResolver.PE.File;
using AsmResolver.PE.Win32Resources;
using AsmResolver.PE.Win32Resources.Builder;
using Vestris.ResourceLib.Kernel32;

namespace Vestris.ResourceLib
{
    public abstract class Resource
    {
        private readonly ResourceTypes _type;

        protected Resource(ResourceTypes type)
        {
            _type = type;
        }

        /// <summary>
        /// The resource name (a number or a string)
        /// </summary>
        public ResourceId Name { get; set; }

        /// <summary>
        /// The resource language id
        /// </summary>
        public ushort Language { get; set; }

        internal abstract void Read(BinaryReader reader);

        internal abstract void Write(BinaryWriter writer);

        /// <summary>
        /// Writes this resource into the given module, in place of the one of its type, name and language or beside the others
        /// </summary>
        public void SaveTo(string filename)
        {
            var file = PEFile.FromBytes(File.ReadAllBytes(filename));
            var root = PEImage.FromFile(file).Resources ?? new ResourceDirectory(0u);
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, Encoding.Unicode))
            {
                Write(writer);
            }
            Directory(Directory(root, new ResourceId((uint)_type)), Name).InsertOrReplaceEntry(new ResourceData(Language, new DataSegment(stream.ToArray())));

            var buffer = new ResourceDirectoryBuffer();
            buffer.AddDirectory(root);
            var section = file.Sections.FirstOrDefault(s => s.Name == ".rsrc2");
            if (section == null)
            {
                file.Sections.Add(new PESection(".rsrc2", SectionFlags.MemoryRead | SectionFlags.ContentInitializedData, buffer));
            }
            else
            {
                section.Contents = buffer;
            }
            file.UpdateHeaders();
            file.OptionalHeader.SetDataDirectory(DataDirectoryIndex.ResourceDirectory, new DataDirectory(buffer.Rva, buffer.GetPhysicalSize()));
            file.Write(filename);
        }

        private static ResourceDirectory Directory(ResourceDirectory parent, ResourceId id)
        {
            var directory = parent.Entries.OfType<ResourceDirectory>().FirstOrDefault(entry => entry.Name == id.Name && (id.Name != null || entry.Id == id.Id));
            if (directory == null)
            {
                directory = id.Name == null ? new ResourceDirectory(id.Id) : new ResourceDirectory(id.Name);
                parent.InsertOrReplaceEntry(directory);
            }
            return directory;
        }

        internal static string ReadString(BinaryReader reader)
        {
            var text = new StringBuilder();
            for (char c = (char)reader.ReadUInt16(); c != 0; c = (char)reader.ReadUInt16())
            {
                text.Append(c);
            }
            return text.ToString();
        }

        internal static void WriteString(BinaryWriter writer, string text)
        {
            writer.Write((text + "\0").ToCharArray());
        }

        // a sz_Or_Ord field of a template: 0xFFFF and a number, or a string
        internal static ResourceId ReadId(BinaryReader reader)
        {
            if (reader.ReadUInt16() == 0xFFFF)
            {
                return new ResourceId(reader.ReadUInt16());
            }
            reader.BaseStream.Position -= 2;
            return new ResourceId(0) { Name = ReadString(reader) };
        }

        internal static void WriteId(BinaryWriter writer, ResourceId id)
        {
            if (id.Name == null)
            {
                writer.Write((ushort)0xFFFF);
                writer.Write((ushort)id.Id);
            }
            else
            {
                WriteString(writer, id.Name);
            }
        }
    }

    /// <summary>
    /// A resource id: a number, or a name
    /// </summary>
    public class ResourceId
    {
        public ResourceId(uint id)
        {
            Id = id;
        }

        public uint Id { get; private set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name ?? Id.ToString();
        }
    }
}
