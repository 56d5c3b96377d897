namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// The use of a mix-in in a rule body: <c>=name(arguments);</c> (the arguments are the <see cref="DeclarationBase.Values"/>).
    /// </summary>
    public class MixInDeclaration : DeclarationBase
    {
        public override void Write(ICssWriter writer)
        {
            writer.WriteOperator("=");
            Identifier.Write(writer);
            if (Values != null)
            {
                writer.WriteFunctionArgumentStart();
                for (var i = 0; i < Values.Count; i++)
                {
                    if (i > 0)
                        writer.WriteSeparator(",");
                    Values[i].Write(writer);
                }
                writer.WriteFunctionArgumentEnd();
            }
            writer.WriteSeparator(";");
        }
    }
}
