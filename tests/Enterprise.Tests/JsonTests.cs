/*
 * Defines small model types, checks the exact JSON text they produce, then checks what is read
 * back. Member names start lower-case, enums are written by name and dates in round-trip form.
 * TimeSpans are written as d.hh:mm:ss. Lists, arrays and string-keyed dictionaries nest, known
 * derived types are tagged with __type, and Volatile members are left out. Reading into object
 * yields a JsonObject walked dynamically or by key. Reading into a type skips unknown members and
 * read-only fields, ignores case, and throws JsonException on malformed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using update.Lib.Contracts;
using update.Lib.Contracts.Geolocation;
using update.Lib.Web.Json;
using update.Lib.Web.Json.Serialization;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// update.Lib's JSON: object graphs to JSON text and back, JSON text read into a JsonObject.
    /// </summary>
    public class JsonTests
    {
        public enum Priority { Low, Normal, High }

        public class Line
        {
            public string Item { get; set; }
            public int Quantity { get; set; }
        }

        public class Order
        {
            public long Serial;
            public string Number { get; set; }
            public Priority Priority { get; set; }
            public DateTime Created { get; set; }
            public Guid Id { get; set; }
            public TimeSpan Duration { get; set; }
            public double Total { get; set; }
            public bool Paid { get; set; }
            public ErrorUid Error { get; set; }
            public LanguageUid Language { get; set; }
            public Location Place { get; set; }
            public List<Line> Lines { get; set; }
            public int[] Codes { get; set; }
            public Dictionary<string, int> Stock { get; set; }
            /// <summary>
            /// Volatile keeps Cache out of the output, so it reads back as null.
            /// </summary>
            [Volatile]
            public string Cache { get; set; }
        }

        /// <summary>
        /// KnownType lets a Circle in a Shape-typed list be written with its name and read back as
        /// a Circle.
        /// </summary>
        [KnownType(typeof(Circle))]
        public class Shape
        {
            public string Name { get; set; }
        }

        public class Circle : Shape
        {
            public double Radius { get; set; }
        }

        public class Drawing
        {
            public List<Shape> Shapes { get; set; }
        }

        [Fact]
        public void ObjectGraphIsWrittenAsJsonAndReadBack()
        {
            var order = new Order
            {
                Serial = 1L << 40,
                Number = "A-\"1\"\\\n\u00e9",
                Priority = Priority.High,
                Created = new DateTime(2024, 5, 17, 8, 30, 15, DateTimeKind.Utc),
                Id = Guid.NewGuid(),
                Duration = new TimeSpan(1, 2, 3, 4),
                Total = 2.5,
                Paid = true,
                Error = ErrorUid.From("Crm", Severity.Warning, 42),
                Language = new LanguageUid(LanguageCode.ger, 7),
                Place = new Location(48.1374, 11.5755),
                Lines = new List<Line> { new Line { Item = "Pen", Quantity = 3 }, new Line { Item = "Ink", Quantity = 1 } },
                Codes = new[] { 4, 2 },
                Stock = new Dictionary<string, int> { { "Pen", 10 }, { "Ink", 0 } },
                Cache = "computed",
            };

            string json = new JsonSerializer().Serialize(order);

            // Quote, backslash and newline are escaped, while é is written as is rather than as a
            // unicode escape.
            Assert.StartsWith("{\"number\":\"A-\\\"1\\\"\\\\\\n\u00e9\",\"priority\":\"High\",\"created\":\"2024-05-17T08:30:15.0000000Z\",", json);
            Assert.Contains(",\"duration\":\"1.02:03:04\",\"total\":2.5,\"paid\":true,\"error\":{\"facility\":\"Crm\",\"severity\":\"Warning\",\"code\":42},", json);
            // The field Serial is written after all properties, at the end of the object.
            Assert.Contains(",\"lines\":[{\"item\":\"Pen\",\"quantity\":3},{\"item\":\"Ink\",\"quantity\":1}],\"codes\":[4,2],\"stock\":{\"Pen\":10,\"Ink\":0},\"serial\":1099511627776}", json);
            Assert.DoesNotContain("cache", json);

            Order read = new JsonDeserializer().Deserialize<Order>(json);

            Assert.Equal(order.Serial, read.Serial);
            Assert.Equal(order.Number, read.Number);
            Assert.Equal(Priority.High, read.Priority);
            Assert.Equal(order.Created, read.Created);
            // The trailing Z brings the value back with Kind Utc.
            Assert.Equal(DateTimeKind.Utc, read.Created.Kind);
            Assert.Equal(order.Id, read.Id);
            Assert.Equal(order.Duration, read.Duration);
            Assert.Equal(2.5, read.Total);
            Assert.True(read.Paid);
            Assert.Equal(order.Error, read.Error);
            Assert.Equal(Severity.Warning, read.Error.Severity);
            Assert.Equal(order.Language, read.Language);
            Assert.Equal(order.Place, read.Place);
            Assert.Equal(new[] { "Pen:3", "Ink:1" }, read.Lines.Select(l => l.Item + ":" + l.Quantity));
            Assert.Equal(order.Codes, read.Codes);
            Assert.Equal(order.Stock, read.Stock);
            Assert.Null(read.Cache);
        }

        [Fact]
        public void JsonTextReadWithoutATypeIsAJsonObjectToWalk()
        {
            // Spaces around tokens, a newline, an exponent and a unicode escape check how tolerant
            // the reader is.
            const string text = " { \"name\" : \"Acme\", \"open\": true, \"rating\": -4.5e0, \"revenue\": 120000000000,\n"
                + " \"address\": { \"city\": \"M\\u00fcnchen\" }, \"tags\": [ \"a\", null, 3, [] ] } ";

            dynamic json = new JsonDeserializer().Deserialize<object>(text);

            Assert.IsType<JsonObject>((object)json);
            Assert.False(json.IsArray);
            // Keys keep the order they have in the text.
            Assert.Equal(new[] { "name", "open", "rating", "revenue", "address", "tags" }, ((JsonObject)json).Select(p => p.Key));
            Assert.Equal("Acme", json.name);
            Assert.Equal(true, json.open);
            Assert.Equal(-4.5, json.rating);
            // A whole number too large for Int32 comes back as a long, while 3 in the array comes
            // back as an int.
            Assert.Equal(120000000000L, json.revenue);
            Assert.Equal("M\u00fcnchen", json.address.city);
            Assert.Equal("M\u00fcnchen", json["address"]["city"]);
            JsonObject tags = json.tags;
            Assert.True(tags.IsArray);
            Assert.Equal(new object[] { "a", null, 3 }, tags.Take(3).Select(p => p.Value));
            Assert.Equal(3, json.tags[2]);
            // The empty inner array reads as an empty JsonObject.
            Assert.Empty(json.tags[3]);
        }

        [Fact]
        public void KnownTypesAreWrittenWithTheirNameAndReadBackAsTheDerivedType()
        {
            var drawing = new Drawing { Shapes = new List<Shape> { new Shape { Name = "plain" }, new Circle { Name = "round", Radius = 2 } } };

            string json = new JsonSerializer().Serialize(drawing);
            Drawing read = new JsonDeserializer().Deserialize<Drawing>(json);

            // Each element carries __type with the short class name, and the Circle's own Radius
            // comes before the inherited name.
            Assert.Equal("{\"shapes\":[{\"__type\":\"Shape\",\"name\":\"plain\"},{\"__type\":\"Circle\",\"radius\":2,\"name\":\"round\"}]}", json);
            Assert.IsType<Shape>(read.Shapes[0]);
            Assert.Equal(2, ((Circle)read.Shapes[1]).Radius);
            Assert.Equal("round", read.Shapes[1].Name);
        }

        [Fact]
        public void ATypeNameInTheTextIsNotLoadedWhenReadAsObject()
        {
            // When the target is object, the assembly-qualified name in __type stays plain data
            // and no type named in the text is used.
            dynamic read = new JsonDeserializer().Deserialize<object>("{\"__type\":\"" + typeof(Line).AssemblyQualifiedName + "\",\"item\":\"Pen\"}");

            Assert.IsType<JsonObject>((object)read);
            Assert.Equal("Pen", read.item);
        }

        [Fact]
        public void UnknownMembersAreSkippedAndEnumsReadFromAnyCaseOrNumber()
        {
            var deserializer = new JsonDeserializer();

            // Unknown members are skipped, including nested ones with a brace inside a string, and
            // QUANTITY matches Quantity.
            Line line = deserializer.Deserialize<Line>("{\"extra\":{\"x\":[1,{\"y\":[]}],\"z\":\"}\"},\"QUANTITY\":3,\"more\":[[],{}],\"item\":\"Pen\"}");
            Order order = deserializer.Deserialize<Order>("{\"priority\":\"high\",\"lines\":[]}");

            Assert.Equal("Pen", line.Item);
            Assert.Equal(3, line.Quantity);
            Assert.Equal(Priority.High, order.Priority);
            Assert.Empty(order.Lines);
            // The number 1 maps to the enum's second value, Normal.
            Assert.Equal(Priority.Normal, deserializer.Deserialize<Order>("{\"priority\":1}").Priority);
        }

        public class Stamp
        {
            public readonly string Kind = "fixed";
            public string Text { get; set; }
        }

        [Fact]
        public void ReadOnlyFieldsAreSkippedWhenRead()
        {
            // kind matches the read-only Kind field, which is skipped without error while Text is
            // still set.
            Stamp read = new JsonDeserializer().Deserialize<Stamp>("{\"kind\":\"fixed\",\"text\":\"a\"}");

            Assert.Equal("a", read.Text);
        }

        [Fact]
        public void BrokenJsonIsRefused()
        {
            var deserializer = new JsonDeserializer();

            // A missing closing brace, a missing value, a misspelt literal and a mismatched
            // bracket each throw JsonException.
            Assert.Throws<JsonException>(() => deserializer.Deserialize<object>("{\"a\":1"));
            Assert.Throws<JsonException>(() => deserializer.Deserialize<Line>("{\"quantity\":}"));
            Assert.Throws<JsonException>(() => deserializer.Deserialize<Order>("{\"paid\":tru}"));
            Assert.Throws<JsonException>(() => deserializer.Deserialize<object>("[1,2}"));
        }
    }
}
