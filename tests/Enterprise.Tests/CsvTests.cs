/*
 * Checks that Csv joins values with a chosen separator and splits them back. A separator,
 * backslash or equal sign inside a value is escaped with a backslash. Literal delimiters keep
 * separators inside one value. In key-value lists, only the first unescaped equal sign splits a
 * key from its value.
 */
using System.Collections.Generic;
using update.Lib;
using Xunit;

namespace Enterprise.Tests
{
    public class CsvTests
    {
        [Fact]
        public void JoinedValuesSplitBackWithSeparatorsEscapesAndEqualSigns()
        {
            var csv = new Csv(";");
            string[] values = { "rnd", "2024-01-01T10:00:00", "us;er", @"pa\ss=word", "" };

            string joined = csv.JoinValues(values);

            // Each separator, backslash and equal sign gains a leading backslash, and the empty
            // last value leaves a trailing separator.
            Assert.Equal(@"rnd;2024-01-01T10:00:00;us\;er;pa\\ss\=word;", joined);
            Assert.Equal(values, csv.SplitValues(joined));
        }

        [Fact]
        public void LiteralsKeepSeparatorsAndUnbalancedLiteralsAreRejected()
        {
            var csv = new Csv(",") { LiteralStart = "\"", LiteralEnd = "\"", TrimWhiteSpaces = true };

            Assert.Equal(new[] { "a,b", "c" }, csv.SplitValues("\"a,b\" , c"));
            // Text between the closing quote and the next separator makes the value unbalanced, so
            // splitting throws.
            Assert.Throws<System.FormatException>(() => csv.SplitValues("\"a\" b,c"));
            // The shared CommaSeparated instance refuses a change of its separator.
            Assert.Throws<System.NotSupportedException>(() => Csv.CommaSeparated.Separator = ";");
        }

        [Fact]
        public void KeyValueListsRoundTripAndMissingValuesAreEmpty()
        {
            var csv = new Csv("&");
            var pairs = new Dictionary<string, string> { { "user", "a&b" }, { "filter", "x=1" }, { "k=1", "v" } };

            IDictionary<string, string> split = csv.SplitKeyValues(csv.JoinKeyValues(pairs));

            Assert.Equal(pairs, split);
            // A key without an equal sign maps to an empty string, the repeated flag yields a
            // single entry, and only the first equal sign splits q from a=b.
            Assert.Equal(new Dictionary<string, string> { { "flag", "" }, { "q", "a=b" } }, csv.SplitKeyValues("flag&q=a=b&flag"));
        }

        [Fact]
        public void KeyValueLiteralsWithTheSameStartAndEndKeepSeparators()
        {
            var csv = new Csv(",") { LiteralStart = "\"", LiteralEnd = "\"" };

            // The quotes stay in the value, and the comma between them does not split it.
            Assert.Equal(new Dictionary<string, string> { { "q", "\"a,b\"" }, { "c", "" } }, csv.SplitKeyValues("q=\"a,b\",c"));
        }
    }
}
