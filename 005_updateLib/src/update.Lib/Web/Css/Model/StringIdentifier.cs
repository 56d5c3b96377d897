namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A string: the value is unquoted, the writer quotes it again.
    /// </summary>
    public class StringIdentifier : Identifier
    {
        public override void Write(ICssWriter writer)
        {
            writer.WriteString(Value);
        }
    }
}
