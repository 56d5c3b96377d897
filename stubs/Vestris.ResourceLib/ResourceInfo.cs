// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): the resources of a file.
// Enumerating a module's resources needs Windows' kernel32 (LoadLibraryEx, EnumResourceNames), which is
// not here: a loaded file is checked to exist and yields no resources.
using System;
using System.Collections.Generic;
using System.IO;
using Vestris.ResourceLib.Kernel32;

namespace Vestris.ResourceLib
{
    public class ResourceInfo : IDisposable
    {
        /// <summary>
        /// Loads the resources of a module (exe or dll)
        /// </summary>
        public void Load(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("Module not found: " + filename, filename);
            }
        }

        /// <summary>
        /// The loaded resources of one type
        /// </summary>
        public List<Resource> this[ResourceTypes type]
        {
            get { return new List<Resource>(); }
        }

        public void Dispose()
        {
        }
    }
}
