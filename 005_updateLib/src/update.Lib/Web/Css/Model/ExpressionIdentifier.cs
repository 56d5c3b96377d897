namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// An arithmetic expression (<c>!width * 2</c>): the compiler evaluates it on numbers and colours.
    /// </summary>
    public class ExpressionIdentifier : Identifier
    {
        public Identifier LeftValue { get; set; }

        public string Operator { get; set; }

        public Identifier RightValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the expression stood in parenthesis in a declaration.
        /// </summary>
        public bool EncloseInParenthesis { get; set; }

        public override void Write(ICssWriter writer)
        {
            if (EncloseInParenthesis)
                writer.WriteExpressionStart();
            LeftValue.Write(writer);
            if (Operator != null && RightValue != null)
            {
                writer.WriteOperator(Operator);
                RightValue.Write(writer);
            }
            if (EncloseInParenthesis)
                writer.WriteExpressionEnd();
        }
    }
}
