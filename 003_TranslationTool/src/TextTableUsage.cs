namespace TranslationTool
{
    /// <summary>
    /// Where a text of the text table ({prefix}_04) is used: a field or an info area of the data model
    /// (mm_dbstr.txt) or a catalog value (mm_fixcatno_custom.txt)
    /// </summary>
    public class TextTableUsage
    {
        public string InfoAreaName { get; set; }
        public string InfoAreaNameId { get; set; }
        public int TextStatNo { get; set; }
        public int TextINo { get; set; }
        public long TextId04 { get; set; }
        public long FieldNo { get; set; }
        public string DataModel { get; set; }
        public FieldHelp FieldHelp { get; set; }
        public int CatalogNo { get; set; }
        public string CatalogName { get; set; }
        public int CatalogCode { get; set; }

        /// <summary>
        /// The text id (ID_04): the station number in the high 32 bits, the text number in the low ones
        /// </summary>
        public long ToTextId04
        {
            get { return ((long)TextStatNo << 32) + TextINo; }
        }

        /// <summary>
        /// The usage as it is shown beside the text: "name (info area/field); " or "name (catalog/code); ",
        /// without the field or code where the usage is the info area or the catalog itself (-1)
        /// </summary>
        public string BuildUsage()
        {
            if (CatalogName != null)
            {
                return CatalogCode == -1
                    ? string.Format("{0} ({1}); ", CatalogName.Trim(), CatalogNo)
                    : string.Format("{0} ({1}/{2}); ", CatalogName.Trim(), CatalogNo, CatalogCode);
            }

            var name = (InfoAreaName ?? string.Empty).Trim();
            return FieldNo == -1
                ? string.Format("{0} ({1}); ", name, InfoAreaNameId)
                : string.Format("{0} ({1}/{2}); ", name, InfoAreaNameId, FieldNo);
        }
    }
}
