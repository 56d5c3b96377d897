namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A number (invariant culture) with its unit, if any (<c>12px</c>, <c>50%</c>, <c>1.5</c>).
    /// </summary>
    public class NumberIdentifier : Identifier
    {
        public string Unit { get; set; }

        public override void Write(ICssWriter writer)
        {
            writer.WriteDimension(Value, Unit);
        }
    }
}
