using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// <c>@import url(...) [media, ...];</c>: the compiler puts the rules of an imported .css file in its place.
    /// </summary>
    public class ImportRule : AtRule
    {
        public UriIdentifier Url { get; set; }

        public IList<string> MediaTypes { get; set; }

        public override void Write(ICssWriter writer)
        {
            writer.WriteIdentifier("@" + Name);
            writer.WriteIdentifier("url");
            writer.WriteFunctionArgumentStart();
            Url.Write(writer);
            writer.WriteFunctionArgumentEnd();
            MediaRule.WriteMediaTypes(writer, MediaTypes);
            writer.WriteSeparator(";");
        }
    }
}
