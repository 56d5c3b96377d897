// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): a resource and its id.
// Writing a resource into a module needs Windows' kernel32 (BeginUpdateResource, UpdateResource),
// which is not here: SaveTo says so.
using System;

namespace Vestris.ResourceLib
{
    public abstract class Resource
    {
        /// <summary>
        /// The resource name (a number or a string)
        /// </summary>
        public ResourceId Name { get; set; }

        /// <summary>
        /// The resource language id
        /// </summary>
        public ushort Language { get; set; }

        /// <summary>
        /// Writes this resource into the given module
        /// </summary>
        public void SaveTo(string filename)
        {
            throw new NotSupportedException(string.Format(
                "Writing the resource {0} into {1} needs Windows' kernel32 (UpdateResource).", Name, filename));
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
