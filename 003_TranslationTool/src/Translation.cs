using System.Collections.Generic;

namespace TranslationTool
{
    /// <summary>
    /// The translated texts read from a CSV (Excel) file for the import
    /// </summary>
    public class Translation
    {
        public List<TextTable> Texts { get; set; }
        public List<CatalogTable> Catalogs { get; set; }
        public List<Designer> Designer { get; set; }
        public List<CatalogTable> SkippedCatalogs { get; set; }
        public Dictionary<int, string> Configurations { get; set; }
    }
}
