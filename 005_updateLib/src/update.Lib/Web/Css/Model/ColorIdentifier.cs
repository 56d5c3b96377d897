namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A colour: a name (<c>red</c>), a hex value (<c>#336699</c>) or <c>rgba(...)</c>.
    /// </summary>
    public class ColorIdentifier : Identifier
    {
    }
}
