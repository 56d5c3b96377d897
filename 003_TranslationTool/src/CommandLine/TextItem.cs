/*
 * A plain data holder that pairs a text ID with a language ID.
 */
namespace TranslationTool.CommandLine
{
    public class TextItem
    {
        public int TextId
        {
            get;
            set;
        }

        public int LangId
        {
            get;
            set;
        }

        public TextItem()
        {
        }
    }
}
