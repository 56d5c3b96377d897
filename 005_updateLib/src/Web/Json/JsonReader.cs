/*
 * A pull parser over a TextReader: each Read consumes one token, sets Token and Value, and returns
 * false at the end of input. A stack of open containers makes closing brackets match their openers
 * and, with the _nameExpected flag, tells a property name from a string value. Commas are consumed
 * silently. The static Skip, Consume and WriteTo work on any IJsonReader and move past or copy
 * whole values.
 */
namespace update.Lib.Web.Json
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Reads JSON text token by token.
    /// </summary>
    public class JsonReader : IJsonReader
    {
        private readonly TextReader _reader;
        /// <summary>
        /// Open containers, innermost on top; after a comma the next string is a name only if the
        /// top is an object.
        /// </summary>
        private readonly Stack<JsonToken> _containers = new Stack<JsonToken>();
        /// <summary>
        /// True right after '{' or after a comma inside an object, so the next string is read as a
        /// name.
        /// </summary>
        private bool _nameExpected;

        public JsonReader(TextReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            _reader = reader;
        }

        public JsonToken Token { get; private set; }

        public object Value { get; private set; }

        public bool Read()
        {
            // Containers, their ends and the end of input leave Value null.
            Value = null;
            // SkipWhitespace only peeks, so each case below consumes its first character itself.
            int c = SkipWhitespace();
            if (c == ',')
            {
                _reader.Read();
                _nameExpected = _containers.Count > 0 && _containers.Peek() == JsonToken.ObjectStart;
                c = SkipWhitespace();
            }
            // Also reached when a comma is the last character of the input.
            if (c < 0)
            {
                Token = JsonToken.None;
                return false;
            }

            switch (c)
            {
                case '{':
                case '[':
                    _reader.Read();
                    Token = c == '{' ? JsonToken.ObjectStart : JsonToken.ArrayStart;
                    _containers.Push(Token);
                    _nameExpected = c == '{';
                    break;
                case '}':
                case ']':
                    _reader.Read();
                    Token = c == '}' ? JsonToken.ObjectEnd : JsonToken.ArrayEnd;
                    // A '}' must close an open '{' and a ']' an open '['; "[1}" throws here.
                    if (_containers.Count == 0 || _containers.Pop() != (c == '}' ? JsonToken.ObjectStart : JsonToken.ArrayStart))
                        throw new JsonException(string.Format(CultureInfo.InvariantCulture, "Unexpected '{0}' in JSON.", (char)c));
                    _nameExpected = false;
                    break;
                case '"':
                    Value = ReadString();
                    if (_nameExpected)
                    {
                        // A name must be followed by ':', which is consumed, so the next Read
                        // returns the member's value.
                        if (SkipWhitespace() != ':')
                            throw new JsonException(string.Format(CultureInfo.InvariantCulture, "Expected ':' after the JSON property name '{0}'.", Value));
                        _reader.Read();
                        _nameExpected = false;
                        Token = JsonToken.PropertyName;
                    }
                    else
                        Token = JsonToken.String;
                    break;
                case 't':
                    ReadLiteral("true", JsonToken.Boolean, true);
                    break;
                case 'f':
                    ReadLiteral("false", JsonToken.Boolean, false);
                    break;
                case 'n':
                    ReadLiteral("null", JsonToken.Null, null);
                    break;
                default:
                    // Anything else must start a number, with '-' or a digit.
                    if (c != '-' && (c < '0' || c > '9'))
                        throw new JsonException(string.Format(CultureInfo.InvariantCulture, "Unexpected character '{0}' in JSON.", (char)c));
                    ReadNumber();
                    break;
            }
            return true;
        }

        public void Skip() { Skip(this); }

        public void Consume(JsonToken token) { Consume(this, token); }

        public void WriteTo(IJsonWriter writer) { WriteTo(this, writer); }

        /// <summary>
        /// Moves past the whole value at the current position, first stepping over a property name;
        /// depth counts open containers. On {"a":1} depth goes to 1, stays 1 on the name and the
        /// number, drops to 0 on '}', and the loop stops after the next Read, so the reader ends on
        /// the token after the value.
        /// </summary>
        internal static void Skip(IJsonReader reader)
        {
            if (reader.Token == JsonToken.PropertyName)
                reader.Read();
            int depth = 0;
            do
            {
                if (reader.Token == JsonToken.ObjectStart || reader.Token == JsonToken.ArrayStart)
                    depth++;
                else if (reader.Token == JsonToken.ObjectEnd || reader.Token == JsonToken.ArrayEnd)
                    depth--;
            }
            while (reader.Read() && depth > 0);
        }

        /// <summary>
        /// Checks that the current token is the expected one and advances past it.
        /// </summary>
        internal static void Consume(IJsonReader reader, JsonToken token)
        {
            if (reader.Token != token)
                throw new JsonException(string.Format(CultureInfo.InvariantCulture, "Unexpected JSON token {0}, expected {1}.", reader.Token, token));
            reader.Read();
        }

        /// <summary>
        /// Copies the current value to the writer with the same depth rule as Skip: a scalar alone,
        /// a container up to its matching end, leaving the reader on the token after it.
        /// </summary>
        internal static void WriteTo(IJsonReader reader, IJsonWriter writer)
        {
            int depth = 0;
            do
            {
                switch (reader.Token)
                {
                    case JsonToken.ObjectStart: writer.WriteObjectStart(); depth++; break;
                    case JsonToken.ObjectEnd: writer.WriteObjectEnd(); depth--; break;
                    case JsonToken.ArrayStart: writer.WriteArrayStart(); depth++; break;
                    case JsonToken.ArrayEnd: writer.WriteArrayEnd(); depth--; break;
                    case JsonToken.PropertyName: writer.WritePropertyName((string)reader.Value); break;
                    case JsonToken.String: writer.Write((string)reader.Value); break;
                    case JsonToken.Int: writer.Write((int)reader.Value); break;
                    case JsonToken.Long: writer.Write((long)reader.Value); break;
                    case JsonToken.Double: writer.Write((double)reader.Value); break;
                    case JsonToken.Boolean: writer.Write((bool)reader.Value); break;
                    case JsonToken.Null: writer.WriteNull(); break;
                }
            }
            while (reader.Read() && depth > 0);
        }

        private int SkipWhitespace()
        {
            int c = _reader.Peek();
            while (c >= 0 && char.IsWhiteSpace((char)c))
            {
                _reader.Read();
                c = _reader.Peek();
            }
            return c;
        }

        private string ReadString()
        {
            // Consumes the opening quote that Read only peeked.
            _reader.Read();
            var text = new StringBuilder();
            while (true)
            {
                int c = _reader.Read();
                if (c < 0)
                    throw new JsonException("Unterminated string in JSON.");
                if (c == '"')
                    return text.ToString();
                if (c != '\\')
                {
                    text.Append((char)c);
                    continue;
                }
                // b, f, n, r, t and u map to their characters; any other escaped character, such
                // as a quote, backslash or slash, is taken as it is.
                c = _reader.Read();
                switch (c)
                {
                    case 'b': text.Append('\b'); break;
                    case 'f': text.Append('\f'); break;
                    case 'n': text.Append('\n'); break;
                    case 'r': text.Append('\r'); break;
                    case 't': text.Append('\t'); break;
                    case 'u':
                        var hex = new char[4];
                        if (_reader.ReadBlock(hex, 0, 4) < 4)
                            throw new JsonException("Unterminated string in JSON.");
                        text.Append((char)int.Parse(new string(hex), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        break;
                    default:
                        if (c < 0)
                            throw new JsonException("Unterminated string in JSON.");
                        text.Append((char)c);
                        break;
                }
            }
        }

        private void ReadLiteral(string literal, JsonToken token, object value)
        {
            // Every character is checked, the first included since Read only peeked it; "tru" or
            // "nul" throws.
            foreach (char expected in literal)
            {
                if (_reader.Read() != expected)
                    throw new JsonException(string.Format(CultureInfo.InvariantCulture, "Unexpected literal in JSON, expected '{0}'.", literal));
            }
            Token = token;
            Value = value;
        }

        private void ReadNumber()
        {
            var text = new StringBuilder();
            int c = _reader.Peek();
            // Collects every character that can belong to a number; the parses below decide
            // whether the text is valid.
            while (c >= 0 && (char.IsDigit((char)c) || c == '-' || c == '+' || c == '.' || c == 'e' || c == 'E'))
            {
                text.Append((char)_reader.Read());
                c = _reader.Peek();
            }
            string number = text.ToString();
            long integer;
            // Without '.', 'e' or 'E' the text is an integer: "12" gives Int 12 and "3000000000"
            // gives Long, as it exceeds int.MaxValue. An integer too large for long, and text such
            // as "1.5" or "2e3", goes on to the double parse.
            if (number.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
            {
                if (integer >= int.MinValue && integer <= int.MaxValue)
                {
                    Token = JsonToken.Int;
                    Value = (int)integer;
                }
                else
                {
                    Token = JsonToken.Long;
                    Value = integer;
                }
                return;
            }
            double real;
            // Text that is no valid number, such as "1-2", throws here.
            if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
                throw new JsonException(string.Format(CultureInfo.InvariantCulture, "Invalid number '{0}' in JSON.", number));
            Token = JsonToken.Double;
            Value = real;
        }
    }
}
