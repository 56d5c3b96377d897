namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// <c>!important</c> after a declaration's values.
    /// </summary>
    public class ImportantIdentifier : Identifier
    {
    }
}
