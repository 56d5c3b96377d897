namespace update.Lib.Web.Json
{
    using System.Collections.Generic;

    /// <summary>
    /// Reads JSON from a list of tokens and their values, as a <see cref="JsonTokenWriter"/> wrote them.
    /// </summary>
    public class JsonTokenReader : IJsonReader
    {
        private readonly IList<KeyValuePair<JsonToken, object>> _tokens;
        private int _index = -1;

        public JsonTokenReader(IList<KeyValuePair<JsonToken, object>> tokens)
        {
            _tokens = tokens;
        }

        public JsonToken Token { get; private set; }

        public object Value { get; private set; }

        public bool Read()
        {
            if (_index < _tokens.Count)
                _index++;
            if (_index == _tokens.Count)
            {
                Token = JsonToken.None;
                Value = null;
                return false;
            }
            Token = _tokens[_index].Key;
            Value = _tokens[_index].Value;
            return true;
        }

        /// <summary>
        /// Goes back to before the first token.
        /// </summary>
        public void Reset()
        {
            _index = -1;
            Token = JsonToken.None;
            Value = null;
        }

        public void Skip() { JsonReader.Skip(this); }

        public void Consume(JsonToken token) { JsonReader.Consume(this, token); }

        public void WriteTo(IJsonWriter writer) { JsonReader.WriteTo(this, writer); }
    }
}
