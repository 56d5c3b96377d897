using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A style sheet as the <see cref="CssParser"/> reads it: its variables, mix-ins and rules.
    /// The <see cref="CssCompiler"/> turns it into plain CSS, <see cref="Write"/> writes it out.
    /// </summary>
    public class StyleSheet
    {
        public List<VariableRule> Variables { get; set; }

        public List<MixInRule> MixIns { get; set; }

        public List<Rule> Rules { get; set; }

        /// <summary>
        /// Writes the style sheet (e.g. to a <see cref="CssWriter"/>): variables, mix-ins, rules.
        /// </summary>
        public void Write(ICssWriter writer)
        {
            if (Variables != null)
                foreach (var variable in Variables)
                    variable.Write(writer);
            if (MixIns != null)
                foreach (var mixIn in MixIns)
                    mixIn.Write(writer);
            if (Rules != null)
                foreach (var rule in Rules)
                    rule.Write(writer);
        }
    }
}
