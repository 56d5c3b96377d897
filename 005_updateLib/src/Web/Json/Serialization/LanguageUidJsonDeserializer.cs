/*
 * Reads a LanguageUid from a JSON object whose "code" and "no" properties may come in any order.
 * Any other property is ignored.
 */
using System;
using update.Lib.Contracts;

namespace update.Lib.Web.Json.Serialization
{
    class LanguageUidJsonDeserializer : IJsonTypeDeserializer
    {
        public object ReadJson(IJsonDeserializationContext context, IJsonReader reader, Type type)
        {
            // Missing properties keep these defaults, so {"no":2} yields
            // LanguageUid((LanguageCode)(-1), 2).
            int no = 0;
            var code = unchecked((LanguageCode)(-1));
            reader.Consume(JsonToken.ObjectStart);
            while (reader.Token == JsonToken.PropertyName)
            {
                string propertyName = (reader.Value as string);
                // Moves from the name to its value, so each case and Skip start on the value
                // token.
                reader.Read();
                switch (propertyName)
                {
                    case "code": code = (LanguageCode)context.Deserialize(reader, typeof(LanguageCode)); break;
                    case "no": no = (int)context.Deserialize(reader, typeof(int)); break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Consume(JsonToken.ObjectEnd);
            return new LanguageUid(code, no);
        }
    }
}
