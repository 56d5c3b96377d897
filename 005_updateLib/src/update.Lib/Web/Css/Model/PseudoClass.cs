namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A pseudo class of a selector (<c>:hover</c>, <c>:nth-child(2n+1)</c>).
    /// </summary>
    public class PseudoClass
    {
        public PseudoClass(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets the argument in parenthesis, if any.
        /// </summary>
        public string Argument { get; set; }

        public override string ToString()
        {
            return ":" + Name + (Argument == null ? null : "(" + Argument + ")");
        }
    }
}
