namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A variable of the style sheet: <c>!name = value;</c>.
    /// </summary>
    public class VariableRule
    {
        public string Name { get; set; }

        public Identifier Value { get; set; }

        public void Write(ICssWriter writer)
        {
            writer.WriteIdentifier(Name);
            writer.WriteOperator("=");
            Value.Write(writer);
            writer.WriteSeparator(";");
        }
    }
}
