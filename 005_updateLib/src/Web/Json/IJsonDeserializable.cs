namespace update.Lib.Web.Json
{
    /// <summary>
    /// A type that reads its own JSON: the value at the reader's current token.
    /// </summary>
    public interface IJsonDeserializable
    {
        void ReadJson(IJsonReader reader);
    }
}
