using System;
using System.IO;
using update.Crm.Core.Contracts;

namespace PlugInHost
{
    /// <summary>
    /// The CRM server's part towards a plug-in: writes the plug-in's log to the console and opens its
    /// resources from a folder.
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
            return File.OpenRead(Path.Combine(_resourceFolder, resourceName));
        }
    }
}
