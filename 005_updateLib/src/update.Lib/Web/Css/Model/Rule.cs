using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A style rule: its selectors and its body; a nested rule knows the rule that holds it.
    /// </summary>
    public class Rule : RuleBase
    {
        public IList<Selector> Selectors { get; set; }

        /// <summary>
        /// Gets or sets the rule that this rule is nested in, if any.
        /// </summary>
        public RuleBase Parent { get; set; }

        /// <summary>
        /// Returns the rules that this rule is nested in, the nearest first.
        /// </summary>
        public IEnumerable<RuleBase> Parents()
        {
            for (var parent = Parent; parent != null; parent = (parent as Rule)?.Parent)
                yield return parent;
        }

        public override void Write(ICssWriter writer)
        {
            if (Selectors != null)
            {
                for (var i = 0; i < Selectors.Count; i++)
                {
                    if (i > 0)
                        writer.WriteSeparator(",");
                    Selectors[i].Write(writer);
                }
            }
            WriteBody(writer);
        }
    }
}
