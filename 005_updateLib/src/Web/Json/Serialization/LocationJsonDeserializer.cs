/*
 * Reads a Location from an object with latitude and longitude members in any order and skips other
 * members; a coordinate that is missing stays 0. Each coordinate is read through the context as a
 * double, and the closing token is consumed so that the reader stands past the object.
 */
using System;
using update.Lib.Contracts.Geolocation;

namespace update.Lib.Web.Json.Serialization
{
    /// <summary>
    /// Reads a <see cref="Location"/> as { "latitude", "longitude" } (as its properties are written).
    /// </summary>
    class LocationJsonDeserializer : IJsonTypeDeserializer
    {
        public object ReadJson(IJsonDeserializationContext context, IJsonReader reader, Type type)
        {
            double latitude = 0;
            double longitude = 0;
            reader.Consume(JsonToken.ObjectStart);
            while (reader.Token == JsonToken.PropertyName)
            {
                string propertyName = (reader.Value as string);
                reader.Read();
                switch (propertyName)
                {
                    case "latitude": latitude = (double)context.Deserialize(reader, typeof(double)); break;
                    case "longitude": longitude = (double)context.Deserialize(reader, typeof(double)); break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Consume(JsonToken.ObjectEnd);
            return new Location(latitude, longitude);
        }
    }
}
