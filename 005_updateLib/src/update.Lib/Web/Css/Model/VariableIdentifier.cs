namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A variable or mix-in argument (<c>!name</c>): the compiler puts its value in its place.
    /// </summary>
    public class VariableIdentifier : Identifier
    {
    }
}
