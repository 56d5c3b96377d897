/*
 * Records each write call as one token-and-value pair appended to a list the caller supplies, so a
 * JsonTokenReader given the same list replays the calls in order. Nothing checks nesting or that a
 * property name comes before its value; the list holds exactly what was called.
 */
namespace update.Lib.Web.Json
{
    using System.Collections.Generic;

    /// <summary>
    /// Writes JSON as a list of tokens and their values, to be read again by a <see cref="JsonTokenReader"/>.
    /// </summary>
    public class JsonTokenWriter : IJsonWriter
    {
        private readonly IList<KeyValuePair<JsonToken, object>> _tokens;

        public JsonTokenWriter(IList<KeyValuePair<JsonToken, object>> tokens)
        {
            _tokens = tokens;
        }

        public void WriteObjectStart() { Add(JsonToken.ObjectStart, null); }

        public void WriteObjectEnd() { Add(JsonToken.ObjectEnd, null); }

        public void WriteArrayStart() { Add(JsonToken.ArrayStart, null); }

        public void WriteArrayEnd() { Add(JsonToken.ArrayEnd, null); }

        public void WritePropertyName(string name) { Add(JsonToken.PropertyName, name); }

        public void WriteNull() { Add(JsonToken.Null, null); }

        /// <summary>
        /// A null string is stored as a Null token with a null value, the same pair that WriteNull
        /// gives.
        /// </summary>
        public void Write(string value) { Add(value == null ? JsonToken.Null : JsonToken.String, value); }

        public void Write(int value) { Add(JsonToken.Int, value); }

        public void Write(long value) { Add(JsonToken.Long, value); }

        public void Write(double value) { Add(JsonToken.Double, value); }

        public void Write(bool value) { Add(JsonToken.Boolean, value); }

        private void Add(JsonToken token, object value)
        {
            _tokens.Add(new KeyValuePair<JsonToken, object>(token, value));
        }
    }
}
