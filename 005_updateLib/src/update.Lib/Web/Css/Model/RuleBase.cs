using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A rule body: its declarations and the rules nested in it.
    /// </summary>
    public abstract class RuleBase
    {
        public IList<DeclarationBase> Declarations { get; set; }

        /// <summary>
        /// Gets or sets the nested rules (each a <see cref="Rule"/> whose <see cref="Rule.Parent"/> is this rule);
        /// the compiler moves them out to the style sheet.
        /// </summary>
        public IList<RuleBase> Children { get; set; }

        public abstract void Write(ICssWriter writer);

        /// <summary>
        /// Writes <c>{</c>, the declarations, the nested rules and <c>}</c>.
        /// </summary>
        protected void WriteBody(ICssWriter writer)
        {
            writer.WriteRuleStart();
            if (Declarations != null)
                foreach (var declaration in Declarations)
                    declaration.Write(writer);
            if (Children != null)
                foreach (var child in Children)
                    child.Write(writer);
            writer.WriteRuleEnd();
        }
    }
}
