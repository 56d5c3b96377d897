/*
 * Writes a mix-in definition: an equals operator, its name, its variable arguments in a
 * comma-separated argument list, then its body through the base rule's body writer.
 */
using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A mix-in: <c>=name(!argument, ...) { declarations }</c>; a <see cref="MixInDeclaration"/> puts its declarations in a rule.
    /// </summary>
    public class MixInRule : RuleBase
    {
        public string Name { get; set; }

        public IList<VariableIdentifier> Arguments { get; set; }

        public override void Write(ICssWriter writer)
        {
            writer.WriteOperator("=");
            writer.WriteIdentifier(Name);
            // With null arguments no argument list is written, not even empty delimiters; an empty
            // list writes both.
            if (Arguments != null)
            {
                writer.WriteFunctionArgumentStart();
                for (var i = 0; i < Arguments.Count; i++)
                {
                    if (i > 0)
                        writer.WriteSeparator(",");
                    Arguments[i].Write(writer);
                }
                writer.WriteFunctionArgumentEnd();
            }
            WriteBody(writer);
        }
    }
}
