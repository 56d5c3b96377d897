namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// The address in <c>url(...)</c> or <c>@import url(...)</c>, unquoted.
    /// </summary>
    public class UriIdentifier : Identifier
    {
    }
}
