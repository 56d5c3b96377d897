/*
 * Writes compact JSON text straight to a TextWriter and places the commas itself, using one flag
 * that says whether the next value needs a comma before it. Construction, a start and a property
 * name set the flag so that no comma follows them. A value or an end clears it, so the next
 * sibling gets a comma. Nesting is not checked, so callers must make their calls in well-formed
 * order.
 */
namespace update.Lib.Web.Json
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Writes JSON text, without indentation.
    /// </summary>
    public class JsonWriter : IJsonWriter
    {
        private readonly TextWriter _writer;
        private bool _separated = true;

        public JsonWriter(TextWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));
            _writer = writer;
        }

        public void WriteObjectStart()
        {
            WriteValue("{");
            _separated = true;
        }

        /// <summary>
        /// The bracket is written directly rather than through WriteValue, so no comma goes before
        /// it. For example, start, 1, 2 and end give "[", "1", ",2" and "]", which is [1,2].
        /// </summary>
        public void WriteObjectEnd()
        {
            _writer.Write('}');
            _separated = false;
        }

        public void WriteArrayStart()
        {
            WriteValue("[");
            _separated = true;
        }

        public void WriteArrayEnd()
        {
            _writer.Write(']');
            _separated = false;
        }

        public void WritePropertyName(string name)
        {
            // The name goes through Write(string), so it is escaped and gets the comma that
            // separates it from the previous member. Setting the flag after the colon keeps a
            // comma from going before the value.
            Write(name);
            _writer.Write(':');
            _separated = true;
        }

        public void WriteNull()
        {
            WriteValue("null");
        }

        public void Write(string value)
        {
            if (value == null)
            {
                WriteNull();
                return;
            }
            WriteValue("\"");
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': _writer.Write("\\\""); break;
                    case '\\': _writer.Write("\\\\"); break;
                    case '\b': _writer.Write("\\b"); break;
                    case '\f': _writer.Write("\\f"); break;
                    case '\n': _writer.Write("\\n"); break;
                    case '\r': _writer.Write("\\r"); break;
                    case '\t': _writer.Write("\\t"); break;
                    default:
                        if (c < ' ')
                            _writer.Write("\\u{0:x4}", (int)c);
                        else
                            _writer.Write(c);
                        break;
                }
            }
            _writer.Write('"');
        }

        public void Write(int value)
        {
            WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(long value)
        {
            WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(double value)
        {
            // The "R" format gives text that parses back to the same double.
            WriteValue(value.ToString("R", CultureInfo.InvariantCulture));
        }

        public void Write(bool value)
        {
            WriteValue(value ? "true" : "false");
        }

        private void WriteValue(string text)
        {
            if (!_separated)
                _writer.Write(',');
            _separated = false;
            _writer.Write(text);
        }
    }
}
