/*
 * Writes an ErrorUid as an object with facility, severity and code members, and reads one back
 * with those members in any order. Severity goes through the context in both directions, so it is
 * written and read in whatever way the serializer handles Severity.
 */
using System;
using update.Lib.Contracts;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Writes and reads an <see cref="ErrorUid"/> as { "facility", "severity", "code" }.
    /// </summary>
    internal class ErrorUidSerializer : IJsonTypeSerializer, IJsonTypeDeserializer
    {
        public void WriteJson(IJsonSerializationContext context, IJsonWriter writer, object value)
        {
            var errorUid = (ErrorUid)value;
            writer.WriteObjectStart();
            writer.WritePropertyName("facility");
            writer.Write(errorUid.Facility);
            writer.WritePropertyName("severity");
            context.Serialize(errorUid.Severity, typeof(Severity));
            writer.WritePropertyName("code");
            writer.Write(errorUid.Code);
            writer.WriteObjectEnd();
        }

        public object ReadJson(IJsonDeserializationContext context, IJsonReader reader, Type type)
        {
            // These defaults hold for any member that the JSON lacks: facility is null, severity
            // is Error and code is 0. ErrorUid.From then builds the result from them.
            string facility = null;
            var severity = Severity.Error;
            int code = 0;
            reader.Consume(JsonToken.ObjectStart);
            while (reader.Token == JsonToken.PropertyName)
            {
                string propertyName = (reader.Value as string);
                // Read moves onto the value, which the context reads and moves past. An unknown
                // member is skipped as a whole, so each pass of the loop starts on the next name
                // or on the end.
                reader.Read();
                switch (propertyName)
                {
                    case "facility": facility = (string)context.Deserialize(reader, typeof(string)); break;
                    case "severity": severity = (Severity)context.Deserialize(reader, typeof(Severity)); break;
                    case "code": code = (int)context.Deserialize(reader, typeof(int)); break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Consume(JsonToken.ObjectEnd);
            return ErrorUid.From(facility, severity, code);
        }
    }
}
