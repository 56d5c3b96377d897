namespace update.Lib.Web.Json
{
    /// <summary>
    /// Reads JSON token by token.
    /// </summary>
    public interface IJsonReader
    {
        /// <summary>
        /// Gets the current token (<see cref="JsonToken.None"/> before the first and after the last).
        /// </summary>
        JsonToken Token { get; }

        /// <summary>
        /// Gets the value of the current token: the property name, string, number or boolean, else null.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Moves to the next token; false at the end of the JSON.
        /// </summary>
        bool Read();

        /// <summary>
        /// Moves past the current value (past the property and its value, at a property name).
        /// </summary>
        void Skip();

        /// <summary>
        /// Moves past the current token, which must be <paramref name="token"/>.
        /// </summary>
        void Consume(JsonToken token);

        /// <summary>
        /// Writes the current value to <paramref name="writer"/> and moves past it.
        /// </summary>
        void WriteTo(IJsonWriter writer);
    }
}
