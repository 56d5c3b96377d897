using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A key frame of a <see cref="KeyFramesRule"/>: <c>from, 50% { declarations }</c>.
    /// </summary>
    public class KeyFrameRule : RuleBase
    {
        public IList<KeyFrameSelector> Selectors { get; set; }

        public override void Write(ICssWriter writer)
        {
            for (var i = 0; i < Selectors.Count; i++)
            {
                if (i > 0)
                    writer.WriteSeparator(",");
                writer.WriteIdentifier(Selectors[i].Identifier);
            }
            WriteBody(writer);
        }
    }
}
