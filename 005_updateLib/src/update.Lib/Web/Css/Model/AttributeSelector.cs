namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// An attribute condition of a selector: <c>[name]</c> or <c>[name operator value]</c>.
    /// </summary>
    public class AttributeSelector
    {
        public Identifier LeftValue { get; set; }

        public string Operator { get; set; }

        public Identifier RightValue { get; set; }

        public void Write(ICssWriter writer)
        {
            writer.WriteAttributeSelectorStart();
            LeftValue.Write(writer);
            if (Operator != null)
            {
                writer.WriteOperator(Operator);
                RightValue.Write(writer);
            }
            writer.WriteAttributeSelectorEnd();
        }
    }
}
