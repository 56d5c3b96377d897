namespace update.Lib.Settings
{
    /// <summary>
    /// Gives the settings of XSL transformations: whether scripts and the document() function are enabled.
    /// </summary>
    public interface IXslTransformationSettingsProvider
    {
        bool EnableScript { get; }

        bool EnableDocumentFunction { get; }
    }
}
