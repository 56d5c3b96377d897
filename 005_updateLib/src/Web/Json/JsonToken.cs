namespace update.Lib.Web.Json
{
    /// <summary>
    /// The tokens of JSON text, as an <see cref="IJsonReader"/> reads them and an <see cref="IJsonWriter"/> writes them.
    /// </summary>
    public enum JsonToken
    {
        None,
        ObjectStart,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        PropertyName,
        String,
        Int,
        Long,
        Double,
        Boolean,
        Null
    }
}
