/*
 * Writes a media at-rule: the keyword, its media types, then each nested rule between rule start
 * and end; ImportRule reuses the media type writer.
 */
using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// <c>@media type, ... { rules }</c>.
    /// </summary>
    public class MediaRule : AtRule
    {
        public IList<string> MediaTypes { get; set; }

        public IList<Rule> Rules { get; set; }

        public override void Write(ICssWriter writer)
        {
            // The literal keyword is written, not Name.
            writer.WriteIdentifier("@media");
            WriteMediaTypes(writer, MediaTypes);
            writer.WriteRuleStart();
            if (Rules != null)
                foreach (var rule in Rules)
                    rule.Write(writer);
            writer.WriteRuleEnd();
        }

        internal static void WriteMediaTypes(ICssWriter writer, IList<string> mediaTypes)
        {
            if (mediaTypes == null)
                return;
            for (var i = 0; i < mediaTypes.Count; i++)
            {
                // The first type follows a space, later ones a comma: two types write space, type,
                // comma, type.
                writer.WriteSeparator(i > 0 ? "," : " ");
                writer.WriteIdentifier(mediaTypes[i]);
            }
        }
    }
}
