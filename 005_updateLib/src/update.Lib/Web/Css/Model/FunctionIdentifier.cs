using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A function call: <see cref="Identifier.Value"/> is the name, <see cref="Arguments"/> the comma-separated arguments.
    /// The compiler evaluates the functions that it knows (see CssFunctions) and keeps the others.
    /// </summary>
    public class FunctionIdentifier : Identifier
    {
        public IList<Identifier> Arguments { get; set; }

        public override void Write(ICssWriter writer)
        {
            writer.WriteIdentifier(Value);
            writer.WriteFunctionArgumentStart();
            if (Arguments != null)
            {
                for (var i = 0; i < Arguments.Count; i++)
                {
                    if (i > 0)
                        writer.WriteSeparator(",");
                    Arguments[i].Write(writer);
                }
            }
            writer.WriteFunctionArgumentEnd();
        }
    }
}
