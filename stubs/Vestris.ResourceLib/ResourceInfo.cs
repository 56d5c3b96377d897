// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): the resources of a file.
// Load reads the module's resource directory through AsmResolver.PE.Win32Resources (PEImage.Resources):
// one resource object per name and language of the dialogs, menus, string tables and version resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AsmResolver.PE;
using AsmResolver.PE.Win32Resources;
using Vestris.ResourceLib.Kernel32;

namespace Vestris.ResourceLib
{
    public class ResourceInfo : IDisposable
    {
        private readonly Dictionary<ResourceTypes, List<Resource>> _resources = new Dictionary<ResourceTypes, List<Resource>>();

        /// <summary>
        /// Loads the resources of a module (exe or dll)
        /// </summary>
        public void Load(string filename)
        {
            var root = PEImage.FromBytes(File.ReadAllBytes(filename)).Resources;
            foreach (ResourceTypes type in Enum.GetValues(typeof(ResourceTypes)))
            {
                var resources = _resources[type] = new List<Resource>();
                ResourceDirectory names;
                if (root == null || !root.TryGetDirectory((uint)type, out names))
                {
                    continue;
                }
                foreach (var name in names.Entries.OfType<ResourceDirectory>())
                {
                    foreach (var data in name.Entries.OfType<ResourceData>())
                    {
                        Resource resource = type == ResourceTypes.RT_DIALOG ? new DialogResource() : type == ResourceTypes.RT_MENU ? new MenuResource()
                            : type == ResourceTypes.RT_STRING ? (Resource)new StringResource() : new VersionResource();
                        resource.Name = name.Name == null ? new ResourceId(name.Id) : new ResourceId(0) { Name = name.Name };
                        resource.Language = (ushort)data.Id;
                        using (var reader = new BinaryReader(new MemoryStream(data.CreateReader().ReadToEnd()), Encoding.Unicode))
                        {
                            resource.Read(reader);
                        }
                        resources.Add(resource);
                    }
                }
            }
        }

        /// <summary>
        /// The loaded resources of one type
        /// </summary>
        public List<Resource> this[ResourceTypes type]
        {
            get { return _resources[type]; }
        }

        public void Dispose()
        {
        }
    }
}
