namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A declaration of a rule body: a property and its values, or the use of a mix-in.
    /// </summary>
    public abstract class DeclarationBase
    {
        public Identifier Identifier { get; set; }

        public IdentifierCollection Values { get; set; }

        public abstract void Write(ICssWriter writer);
    }
}
