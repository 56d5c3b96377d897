namespace TranslationTool
{
    /// <summary>
    /// A language of the designer database (PORTAL_LANGUAGE)
    /// </summary>
    public class PortalLanguage
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
