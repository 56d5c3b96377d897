using System;
using System.IO;

namespace update.Lib.Web.Css.Model
{
    /// <summary>
    /// A value: a keyword in a declaration, a function argument or the value of a variable.
    /// The kinds derived from it (number, colour, string, function ...) write themselves in their own way.
    /// </summary>
    public class Identifier
    {
        public Identifier()
        {
        }

        public Identifier(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets or sets the value as it stands in the CSS (strings unquoted).
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Writes the value; an empty one (an undefined variable, compiled leniently) writes nothing.
        /// </summary>
        public virtual void Write(ICssWriter writer)
        {
            if (Value != null)
                writer.WriteIdentifier(Value);
        }

        /// <summary>
        /// Returns the value as compact CSS text.
        /// </summary>
        public string ToCss()
        {
            return ToCss(Write);
        }

        public override string ToString()
        {
            return ToCss();
        }

        internal static string ToCss(Action<ICssWriter> write)
        {
            var text = new StringWriter();
            using (var writer = new CssWriter(text))
                write(writer);
            return text.ToString();
        }
    }
}
