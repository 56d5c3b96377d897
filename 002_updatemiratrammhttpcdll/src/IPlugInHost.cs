/*
 * Host services: the logging provider that plug-ins write to, and named resource streams.
 */
namespace update.miratra
{
    public interface IPlugInHost
    {
		ILoggingProvider LoggingProvider { get; }
    }

    public interface IPlugInResourceProvider
    {
        System.IO.Stream OpenResource(string resourceName);
    }
}
