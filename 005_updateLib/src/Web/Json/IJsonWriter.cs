/*
 * The counterpart of IJsonReader: JsonReader.WriteTo replays a read value through these calls,
 * containers as start and end pairs, members as a name then a value.
 */
namespace update.Lib.Web.Json
{
    /// <summary>
    /// Writes JSON token by token.
    /// </summary>
    public interface IJsonWriter
    {
        void WriteObjectStart();

        void WriteObjectEnd();

        void WriteArrayStart();

        void WriteArrayEnd();

        void WritePropertyName(string name);

        void WriteNull();

        void Write(string value);

        void Write(int value);

        void Write(long value);

        void Write(double value);

        void Write(bool value);
    }
}
