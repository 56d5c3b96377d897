using System;
using System.IO;
using update.Crm.Core.Contracts;

namespace PlugInHost
{
    /// <summary>
    /// The CRM server's part towards a plug-in: writes the plug-in's log to the console and opens its
    /// resources from a folder, else from beside the program (where the plug-ins' own resources are copied).
    /// </summary>
    public sealed class Host : IPlugInHost, ILoggingProvider, IPlugInResourceProvider
    {
        private readonly string _resourceFolder;

        public Host(string resourceFolder)
        {
            _resourceFolder = resourceFolder;
        }

        public ILoggingProvider LoggingProvider
        {
            get { return this; }
        }

        public void Write(string facility, LogMessageSeverity severity, string message)
        {
            Console.WriteLine("{0} {1}: {2}", facility, severity, message);
        }

        public Stream OpenResource(string resourceName)
        {
            string path = Path.Combine(_resourceFolder, resourceName);
            if (!File.Exists(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, resourceName); // a plug-in's own, installed beside it
            return File.OpenRead(path);
        }
    }
}
