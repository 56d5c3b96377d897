/*
 * Groups the location of a referenced field help (info area, field number and cell) with its
 * description and functionality texts and their ids.
 */
namespace TranslationTool
{
    public class ReferenceInfo
    {
        #region Properties

        public string InfoArea { get; set; }
        public int FieldNr { get; set; }
        public int Cell { get; set; }

        public string Description { get; set; }
        public long DescriptionId { get; set; }

        public string Functionality { get; set; }
        public long FunctionalityId { get; set; }

        #endregion Properties
    }
}
