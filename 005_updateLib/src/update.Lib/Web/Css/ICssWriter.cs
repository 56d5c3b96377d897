namespace update.Lib.Web.Css
{
    /// <summary>
    /// Writes CSS token by token: the style sheet's rules, selectors, declarations and values write
    /// themselves through it (see <see cref="Model.StyleSheet.Write"/>); <see cref="CssWriter"/> lays it out.
    /// </summary>
    public interface ICssWriter
    {
        void WriteRuleStart();

        void WriteRuleEnd();

        void WriteIdentifier(string identifier);

        void WriteAttributeSelectorStart();

        void WriteAttributeSelectorEnd();

        void WriteOperator(string @operator);

        void WriteSeparator(string separator);

        void WriteExpressionStart();

        void WriteExpressionEnd();

        void WriteFunctionArgumentStart();

        void WriteFunctionArgumentEnd();

        void WriteDimension(string value, string unit);

        void WriteString(string value);

        void WriteSelector(string tag, string @class, string id);
    }
}
