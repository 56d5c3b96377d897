namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// An at-rule (<c>@font-face { ... }</c>); <see cref="Name"/> is the name without the <c>@</c>.
    /// </summary>
    public class AtRule : Rule
    {
        public string Name { get; set; }

        public override void Write(ICssWriter writer)
        {
            writer.WriteIdentifier("@" + Name);
            WriteBody(writer);
        }
    }
}
