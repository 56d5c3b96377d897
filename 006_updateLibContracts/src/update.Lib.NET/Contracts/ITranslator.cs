namespace update.Lib.Contracts
{
    /// <summary>
    /// Represents an entity that has the ability to translate natural language into the desired language.
    /// </summary>
    public interface ITranslator
    {
        /// <summary>
        /// Translate the specified natural language (identified by <paramref name="textId"/>) into the desired language.
        /// </summary>
        /// <param name="textId">The text id/key of the natural language text that should be translated.</param>
        /// <returns>The translated translation, using the source language and format specified in <paramref name="textId"/>.</returns>
        string Translate(string textId);
    }
}
