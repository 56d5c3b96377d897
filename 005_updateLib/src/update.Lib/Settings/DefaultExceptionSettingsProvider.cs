/*
 * Holds one flag for stack trace output, false until set.
 */
namespace update.Lib.Settings
{
    public class DefaultExceptionSettingsProvider : IExceptionSettingsProvider
    {
        public bool EnableStackTrace { get; set; }
    }
}
