namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A separator between values (<c>,</c> in <c>font-family: Arial, sans-serif</c>).
    /// </summary>
    public class SeparatorIdentifier : Identifier
    {
        public override void Write(ICssWriter writer)
        {
            writer.WriteSeparator(Value);
        }
    }
}
