namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// The kind of a resource item: a dialog, a menu or a string table entry
    /// </summary>
    public enum ResourceType
    {
        Dialog,
        Menu,
        String
    }
}
