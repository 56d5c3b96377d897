/*
 * Convenience overloads for the serializer interfaces. The deserialize overloads build a
 * JsonReader over a string or TextReader and cast the result to T. The serialize overloads pass T
 * or null as the declared type, or write into a StringWriter and return its text.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace update.Lib.Web.Json.Serialization
{
    public static class JsonSerializerExtensions
    {
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "deserializer")]
        public static T Deserialize<T>(this IJsonDeserializer deserializer, IJsonReader reader)
        {
            // The cast throws InvalidCastException when the result is not a T. When T is a value
            // type, a null result throws NullReferenceException on unboxing.
            return (T)deserializer.Deserialize(reader, typeof(T));
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "deserializer")]
        public static T Deserialize<T>(this IJsonDeserializer deserializer, string json)
        {
            // The StringReader is disposed when the method exits, after Deserialize has finished
            // reading from it.
            using var reader = new StringReader(json);
            return (T)deserializer.Deserialize(new JsonReader(reader), typeof(T));
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "deserializer")]
        public static T Deserialize<T>(this IJsonDeserializer deserializer, TextReader reader)
        {
            return (T)deserializer.Deserialize(new JsonReader(reader), typeof(T));
        }

        public static void Serialize(this IJsonSerializationContext serializer, object instance)
        {
            serializer.Serialize(instance, null);
        }

        /// <summary>
        /// T is only passed along as the declared type. Since value is typed object, T need not
        /// match its runtime type.
        /// </summary>
        public static void Serialize<T>(this IJsonSerializer serializer, IJsonWriter writer, object value)
        {
            serializer.Serialize(writer, value, typeof(T));
        }

        public static void Serialize(this IJsonSerializer serializer, IJsonWriter writer, object value)
        {
            serializer.Serialize(writer, value, null);
        }

        /// <summary>
        /// The declared type passed on is null, and the result is the StringWriter's contents after
        /// Serialize returns.
        /// </summary>
        public static string Serialize(this IJsonSerializer serializer, object value)
        {
            using var textWriter = new StringWriter();
            var jsonWriter = new JsonWriter(textWriter);
            serializer.Serialize(jsonWriter, value);
            return textWriter.ToString();
        }

        public static string Serialize<T>(this IJsonSerializer serializer, object value)
        {
            var textWriter = new StringWriter();
            var jsonWriter = new JsonWriter(textWriter);
            serializer.Serialize<T>(jsonWriter, value);
            return textWriter.ToString();
        }
    }
}
