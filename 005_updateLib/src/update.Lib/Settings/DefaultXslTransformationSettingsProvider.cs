/*
 * Holds two XSLT opt-in flags, for scripts and the document function, both false by default.
 */
namespace update.Lib.Settings
{
    public class DefaultXslTransformationSettingsProvider : IXslTransformationSettingsProvider
    {
        public bool EnableScript { get; set; }

        public bool EnableDocumentFunction { get; set; }
    }
}
