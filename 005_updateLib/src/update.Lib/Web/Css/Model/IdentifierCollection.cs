using System.Collections.Generic;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// The values of a declaration (or the arguments of a mix-in), in their order.
    /// </summary>
    public class IdentifierCollection : List<Identifier>
    {
        /// <summary>
        /// Gets or sets the separator written between the values; <c>null</c> writes them as they
        /// stand (white space where needed, the comma values in between).
        /// </summary>
        public string Separator { get; set; }

        public void Write(ICssWriter writer)
        {
            for (var i = 0; i < Count; i++)
            {
                if (i > 0 && Separator != null)
                    writer.WriteSeparator(Separator);
                this[i].Write(writer);
            }
        }

        /// <summary>
        /// Returns the values as compact CSS text.
        /// </summary>
        public string ToCss()
        {
            return Identifier.ToCss(Write);
        }
    }
}
