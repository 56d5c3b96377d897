namespace update.Lib.Web.Json
{
    /// <summary>
    /// A type that writes its own JSON.
    /// </summary>
    public interface IJsonSerializable
    {
        void WriteJson(IJsonWriter writer);
    }
}
