/*
 * Writes a property declaration: identifier, colon, values, semicolon.
 */
namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// <c>property: values;</c>
    /// </summary>
    public class Declaration : DeclarationBase
    {
        public override void Write(ICssWriter writer)
        {
            Identifier.Write(writer);
            writer.WriteSeparator(":");
            // Null values still leave the colon and semicolon after the property.
            if (Values != null)
                Values.Write(writer);
            writer.WriteSeparator(";");
        }
    }
}
