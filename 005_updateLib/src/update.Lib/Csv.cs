/*
 * Parses and builds delimited text: lists of values and key=value pairs split by a configurable
 * separator, with an escape character and optional literal delimiters that protect separators
 * inside a value. The Join methods and AppendValue escape each part with Escape. The Split methods
 * walk the input one position at a time and handle escapes and literals themselves rather than
 * calling Unescape. The escape-sequence fields are rebuilt by the Separator and EscapeCharacter
 * setters, so changes must go through those setters. The shared CommaSeparated and
 * SemicolonSeparated instances are frozen through IsReadOnly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using update.Lib.Contracts.Annotations;

namespace update.Lib
{
    /// <summary>
    /// Comma separated values, like in RFC 4180
    /// </summary>
    public class Csv
    {
        /// <summary>
        /// Escape sequences derived from _escape and _separator and kept in step by the property
        /// setters. With the defaults the escape is one backslash, the double escape two
        /// backslashes and the escaped separator is backslash-comma.
        /// </summary>
        private string _doubleEscape = "\\\\";
        private string _escape = "\\";
        private string _escapedEquals = "\\=";
        private string _escapedSeparator = "\\,";
        /// <summary>
        /// Literal delimiters stay null until set, and null turns off literal handling in both
        /// Split methods.
        /// </summary>
        private string _literalEnd;
        private string _literalStart;
        private string _separator = ",";

        public Csv() { }
        /// <summary>
        /// The order of the two assignments does not matter, because each setter rebuilds the
        /// escaped separator from the current escape and separator.
        /// </summary>
        public Csv(string separator, char escapeCharacter)
        {
            Separator = separator;
            EscapeCharacter = escapeCharacter;
        }

        public Csv(string separator)
        {
            Separator = separator;
        }

        /// <summary>
        /// IsReadOnly is set in the initializer, after the constructor has assigned the separator;
        /// from then on every setter that checks it throws NotSupportedException.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        public static readonly Csv CommaSeparated = new Csv(",") {IsReadOnly = true};

        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        public static readonly Csv SemicolonSeparated = new Csv(";") {IsReadOnly = true};

        /// <summary>
        /// Changing the separator rebuilds the escaped separator with the current escape; the
        /// double escape does not depend on the separator and is left as it is.
        /// </summary>
        public string Separator
        {
            get { return _separator; }
            set
            {
                if (IsReadOnly)
                    throw new NotSupportedException("This object is read only.");

                _separator = value;
                _escapedSeparator = _escape + _separator;
                _escapedEquals = _escape + "=";
            }
        }

        /// <summary>
        /// Stored as a one-character string so it can be matched and concatenated like the
        /// separator; the getter returns that character.
        /// </summary>
        public char EscapeCharacter
        {
            get { return _escape[0]; }
            set
            {
                if (IsReadOnly)
                    throw new NotSupportedException("This object is read only.");

                _escape = value.ToString(CultureInfo.InvariantCulture);
                _escapedSeparator = _escape + _separator;
                _escapedEquals = _escape + "=";
                _doubleEscape = _escape + _escape;
            }
        }

        public string LiteralStart
        {
            get { return _literalStart; }
            set
            {
                if (IsReadOnly)
                    throw new NotSupportedException("This object is read only.");

                _literalStart = value;
            }
        }

        public string LiteralEnd
        {
            get { return _literalEnd; }
            set
            {
                if (IsReadOnly)
                    throw new NotSupportedException("This object is read only.");

                _literalEnd = value;
            }
        }

        /// <summary>
        /// When true, both Split methods trim each value, and SplitKeyValuesOrdered also trims each
        /// key.
        /// </summary>
        public bool TrimWhiteSpaces { get; set; }

        public IDictionary<string, string> SplitKeyValues(string keysAndValues)
        {
            return SplitKeyValues(new Dictionary<string, string>(), keysAndValues);
        }

        /// <summary>
        /// Splits key/value pairs like "k0=v0 & k1=v1" where some values might be empty and some keys
        /// missing. Multiple occurrences of key cause override.
        /// </summary>
        /// <param name="dictionary">key-value results</param>
        /// <param name="keysAndValues">string to split</param>
        /// <returns><paramref name="dictionary"/></returns>
        public IDictionary<string, string> SplitKeyValues(IDictionary<string, string> dictionary, string keysAndValues)
        {
            if (string.IsNullOrEmpty(keysAndValues))
                return dictionary;

            foreach (var pair in SplitKeyValuesOrdered(keysAndValues))
            {
                // Assigning through the indexer lets a later duplicate key replace the earlier
                // value, where Add would throw.
                dictionary[pair.Key] = pair.Value;
            }

            return dictionary;
        }

        /// <summary>
        /// Lazily yields pairs in input order. Text before the first unescaped '=' is the key, and
        /// the rest, up to the next unescaped separator outside a literal, is the value. A segment
        /// without '=' comes out as (text, empty). Example: "a=1,b,c=x=y" yields (a,1), (b,"") and
        /// (c,"x=y").
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> SplitKeyValuesOrdered(string keysAndValues)
        {
            // Null or empty input yields nothing; any other input yields at least one pair,
            // because the last segment is emitted after the loop.
            if (string.IsNullOrEmpty(keysAndValues))
                yield break;

            var isEscaped = false;
            var currentPos = 0;
            string currentKey = null;
            var posInLiteral = 0;
            var currentValue = new StringBuilder(Math.Max(512, keysAndValues.Length));

            // currentKey is assigned only when '=' is seen, so a null key means the segment had no
            // '='; the collected text then becomes the key with an empty value.
            Func<string, string, KeyValuePair<string, string>> asPair = (k, v) =>
            {
                v = TrimWhiteSpaces ? v.Trim() : v;
                if (k == null)
                    return new KeyValuePair<string, string>(v, string.Empty);
                if (TrimWhiteSpaces)
                    k = k.Trim();
                return new KeyValuePair<string, string>(k, v);
            };

            while (currentPos < keysAndValues.Length)
            {
                // The escape is tested first, so it wins over the separator and the literal
                // delimiters. A doubled escape gives one literal escape character. A single escape
                // only affects a following separator or '='; before any other character, including
                // a literal delimiter, it is dropped.
                if (string.Compare(keysAndValues, currentPos, _escape, 0, _escape.Length) == 0)
                {
                    // looking for escape e.g. "<"
                    if (isEscaped)
                    {
                        currentValue.Append(_escape);
                        isEscaped = false;
                    }
                    else
                        isEscaped = true;
                    currentPos += _escape.Length;
                }
                else if (string.Compare(keysAndValues, currentPos, _separator, 0, _separator.Length) == 0)
                {
                    // separator e.g. ","
                    if (isEscaped || posInLiteral > 0) // in a literal 
                    {
                        currentValue.Append(_separator);
                        isEscaped = false;
                    }
                    else
                    {
                        // An unescaped separator outside a literal ends the pair; resetting
                        // currentKey returns to key mode for the next segment.
                        yield return asPair(currentKey, currentValue.ToString());
                        currentValue.Length = 0;
                        currentKey = null; // back to key mode
                    }
                    currentPos = currentPos + _separator.Length;
                }
                else if (LiteralEnd != null && (LiteralEnd != LiteralStart || posInLiteral > 0) &&
                         string.Compare(keysAndValues, currentPos, LiteralEnd, 0, LiteralEnd.Length) == 0)
                {
                    // When both delimiters are equal, this branch is reached only inside a
                    // literal, so the same character opens through the LiteralStart branch and
                    // closes here. With distinct delimiters, an end outside any literal throws
                    // FormatException.
                    if (LiteralEnd != LiteralStart && posInLiteral <= 0) // not in literal
                        throw new FormatException(
                            string.Format("Unbalanced literal end character '{0}' detected in '{1}'.",
                                LiteralEnd, keysAndValues));
                    posInLiteral--;
                    if (posInLiteral < 0)
                        throw new FormatException(
                            string.Format("To many literal end characters '{0}' detected in '{1}'.",
                                LiteralEnd, keysAndValues));
                    // The delimiter stays in the value, unlike in SplitValues. Only one character
                    // is copied and consumed, even if the delimiter string is longer.
                    currentValue.Append(keysAndValues, currentPos, 1);
                    currentPos++;
                    isEscaped = false;
                }
                else if (LiteralStart != null &&
                         string.Compare(keysAndValues, currentPos, LiteralStart, 0, LiteralStart.Length) == 0)
                {
                    currentValue.Append(keysAndValues, currentPos, 1);
                    // posInLiteral counts nesting depth, and while it is above zero, separators
                    // are kept as text. A literal still open at the end is not reported.
                    posInLiteral++;
                    currentPos++;
                    isEscaped = false;
                }
                else if (keysAndValues[currentPos] == '=')
                {
                    // The key/value marker is always '=', independent of Separator and not checked
                    // against posInLiteral, so an unescaped '=' inside a literal still ends the
                    // key. Only the first '=' switches to value mode; later ones are kept in the
                    // value.
                    if (isEscaped)
                    {
                        currentValue.Append('=');
                        isEscaped = false;
                    }
                    else
                    {
                        // key mode?
                        if (currentKey == null)
                        {
                            // go to value mode
                            currentKey = currentValue.ToString();
                            currentValue.Length = 0;
                        }
                        else  // value mode: = is a valid string in a value
                            currentValue.Append('=');
                    }
                    currentPos++;
                }
                else
                {
                    currentValue.Append(keysAndValues, currentPos, 1);
                    currentPos++;
                    isEscaped = false;
                }
            } // while(){}

            // This pair is emitted even when the input ends with a separator, so "a=1," also
            // yields a trailing ("", "") pair.
            yield return asPair(currentKey, currentValue.ToString());
        }

        /// <summary>
        /// Writes pairs in the dictionary's enumeration order as key=value, with both sides
        /// escaped. A null value writes only the key, unescaped and without '=', which
        /// SplitKeyValues reads back as (key, ""); an empty value writes "key=".
        /// </summary>
        [NotNull]
        public string JoinKeyValues(IDictionary<string, string> dictionary)
        {
            if (dictionary == null)
                return string.Empty;

            if (dictionary.Count <= 0)
                return string.Empty;

            var sb = new StringBuilder();
            var isFirst = true;
            foreach (var kv in dictionary)
            {
                if (isFirst)
                    isFirst = false;
                else
                    sb.Append(Separator);

                var key = kv.Key;
                var value = kv.Value;

                if (value == null)
                    sb.Append(key ?? string.Empty);
                else
                    sb.Append(string.Format("{0}={1}", Escape(key ?? string.Empty), Escape(value)));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Splits a value list, honoring escapes and literal delimiters. Unlike
        /// SplitKeyValuesOrdered, it strips the outermost delimiters and treats '=' as ordinary
        /// text. Comparisons use the current culture. Non-empty input gives one more value than
        /// there are unescaped separators outside literals, so "a," gives "a" and "".
        /// </summary>
        [NotNull]
        public string[] SplitValues(string values)
        {
            var empty = new string[0];

            if (string.IsNullOrEmpty(values))
                return empty;

            const StringComparison stringComparison = StringComparison.CurrentCulture;
            var isEscaped = false;
            // Set when a literal closes: only whitespace may follow before the next separator,
            // otherwise FormatException is thrown.
            var waitSeparator = false;
            var currentPos = 0;
            var posInLiteral = 0;
            var result = new List<string>();
            var currentValueBuilder = new StringBuilder(Math.Max(512, values.Length));
            // With no end delimiter, or one equal to the start, LiteralStart toggles in and out of
            // a literal and depth never exceeds one; distinct delimiters can nest.
            var ignoreUnbalancedLiterals = LiteralEnd == null || LiteralEnd == LiteralStart;

            while (currentPos < values.Length)
            {
                if (waitSeparator)
                {
                    if (char.IsWhiteSpace(values[currentPos]))
                    {
                        currentPos++;
                        continue;
                    }

                    if (string.Compare(values, currentPos, _separator, 0, _separator.Length, stringComparison) != 0)
                    {
                        throw new FormatException(string.Format(
                            "Unexpected token at position {0} in '{1}'. Expected separator '{2}'.", currentPos,
                            values, _separator));
                    }

                    // There is no continue here, so the same position goes on to the branches
                    // below in this pass, where the separator branch adds the finished value.
                    waitSeparator = false;
                }
                // A doubled escape gives one escape character. A single escape only protects a
                // following separator or literal delimiter and is otherwise dropped, so "\=" reads
                // as "=".
                if (string.Compare(values, currentPos, _escape, 0, _escape.Length, stringComparison) == 0)
                {
                    // looking for escape e.g. "<"
                    if (isEscaped)
                    {
                        currentValueBuilder.Append(_escape);
                        isEscaped = false;
                    }
                    else
                        isEscaped = true;

                    currentPos += _escape.Length;
                }
                else if (string.Compare(values, currentPos, _separator, 0, _separator.Length, stringComparison) == 0)
                {
                    // separator e.g. ","
                    if ((isEscaped) || (posInLiteral > 0))
                    {
                        currentValueBuilder.Append(_separator);
                        isEscaped = false;
                    }
                    else
                    {
                        result.Add(TrimWhiteSpaces ? currentValueBuilder.ToString().Trim() : currentValueBuilder.ToString());

                        currentValueBuilder.Length = 0;
                    }
                    currentPos = currentPos + _separator.Length;
                }
                else if (LiteralStart != null &&
                         string.Compare(values, currentPos, LiteralStart, 0, LiteralStart.Length, stringComparison) == 0)
                {
                    var length = LiteralStart.Length;
                    // An escaped delimiter is kept as text and does not change the depth.
                    if (isEscaped)
                        currentValueBuilder.Append(values, currentPos, length);
                    else if (ignoreUnbalancedLiterals)
                    {
                        if (posInLiteral > 0)
                        {
                            posInLiteral--;
                            if (posInLiteral != 0)
                                throw new FormatException(
                                    string.Format("Unbalanced literal characters '{0}' detected in '{1}'.",
                                        LiteralStart, values));
                            // The closing delimiter is not stored, and only whitespace may follow
                            // until the separator.
                            waitSeparator = true;
                        }
                        else
                        {
                            // Opening a literal discards any text gathered before it in the same
                            // field, such as leading spaces, and the delimiter itself is not
                            // stored.
                            currentValueBuilder.Length = 0;
                            posInLiteral++;
                        }
                    }
                    else
                    {
                        // Nested starts stay in the value, while the outermost start clears
                        // anything before it; depth rises in both cases.
                        if (posInLiteral > 0)
                            currentValueBuilder.Append(values, currentPos, length);
                        else
                            currentValueBuilder.Length = 0;
                        posInLiteral++;
                    }
                    currentPos += length;
                    isEscaped = false;
                }
                else if (LiteralEnd != null &&
                         string.Compare(values, currentPos, LiteralEnd, 0, LiteralEnd.Length, stringComparison) == 0)
                {
                    var length = LiteralEnd.Length;
                    if (isEscaped)
                        currentValueBuilder.Append(values, currentPos, length);
                    else
                    {
                        // Example with "(" and ")": "(a(b)c), d" gives "a(b)c" and " d", or "d"
                        // when trimming, because the inner pair is kept and the outer one dropped.
                        // An end at depth zero throws.
                        posInLiteral--;
                        if (posInLiteral < 0)
                            throw new FormatException(
                                string.Format("Unbalanced literal characters '{0}' detected in '{1}'.",
                                    LiteralEnd, values));
                        if (posInLiteral == 0)
                            waitSeparator = true;
                        else
                            currentValueBuilder.Append(values, currentPos, length);
                    }
                    currentPos += length;
                    isEscaped = false;
                }
                else // "..."
                {
                    currentValueBuilder.Append(values, currentPos, 1);
                    currentPos++;
                    isEscaped = false;
                }
            } // while(){}
            // The last value is always added, including one inside an unclosed literal.
            result.Add(TrimWhiteSpaces ? currentValueBuilder.ToString().Trim() : currentValueBuilder.ToString());
            return result.ToArray();
        }

        /// <summary>
        /// Plain string.Split on the first separator character only: there is no escape or literal
        /// handling, and a multi-character separator is not matched as a whole.
        /// </summary>
        public string[] SplitValuesSimple(string values)
        {
            return string.IsNullOrEmpty(values)
                ? new string[0]
                : values.Split(_separator[0]);
        }

        /// <summary>
        /// A null array gives null and an empty array gives an empty string. A single value is
        /// returned escaped, without a separator, so a lone null element returns null. Elsewhere a
        /// null element adds nothing and leaves an empty field between separators.
        /// </summary>
        public string JoinValues(params string[] values)
        {
            if (values == null)
                return null;

            if (values.Length == 0)
                return string.Empty;

            if (1 == values.Length)
                return Escape(values[0]);

            var sb = new StringBuilder();

            for (var i = 0; i < values.Length; ++i)
            {
                if (i > 0)
                    sb.Append(_separator);

                sb.Append(Escape(values[i]));
            }

            return sb.ToString();
        }

        public void AppendValue(StringBuilder valuesBuilder, string value)
        {
            if (valuesBuilder == null)
                throw new ArgumentNullException("valuesBuilder");

            // The separator is added only if the builder already has text, so a first value that
            // is null or empty leaves no field and the next value becomes the first one.
            if (0 < valuesBuilder.Length)
                valuesBuilder.Append(_separator);

            if (value != null)
                valuesBuilder.Append(Escape(value));
        }

        public string Unescape(string escaped)
        {
            if (escaped == null)
                return null;

            // Returns the input unchanged when it contains no escape character.
            if (escaped.IndexOf(_escape, StringComparison.Ordinal) < 0)
                return escaped;

            var unescaped = escaped;

            // Replaces the escaped separator, then the escaped '=', then the double escape, so
            // "a\,b\=c\\d" becomes "a,b=c\d".
            if (unescaped.IndexOf(_escapedSeparator, StringComparison.Ordinal) >= 0)
                unescaped = unescaped.Replace(_escapedSeparator, _separator);

            if (unescaped.IndexOf(_escapedEquals, StringComparison.Ordinal) >= 0)
                unescaped = unescaped.Replace(_escapedEquals, "=");

            if (unescaped.IndexOf(_doubleEscape, StringComparison.Ordinal) >= 0)
                unescaped = unescaped.Replace(_doubleEscape, _escape);

            return unescaped;
        }

        public string Escape(string unescaped)
        {
            if (string.IsNullOrEmpty(unescaped))
                return unescaped;

            // Existing escapes are doubled first, so the escapes inserted afterwards for the
            // separator and '=' are not doubled again: "a,b=c\" becomes "a\,b\=c\\". Null and
            // empty input are returned as given.
            if (unescaped.IndexOf(_escape, StringComparison.Ordinal) >= 0)
                unescaped = unescaped.Replace(_escape, _doubleEscape);

            if (unescaped.IndexOf(_separator, StringComparison.Ordinal) >= 0)
                unescaped = unescaped.Replace(_separator, _escapedSeparator);

            if (unescaped.IndexOf("=", StringComparison.Ordinal) >= 0)
                unescaped = unescaped.Replace("=", _escapedEquals);
            return unescaped;
        }

        /// <summary>
        /// Set only by the initializers of the two shared instances, and because the setter is
        /// private, nothing in the class resets it.
        /// </summary>
        public bool IsReadOnly { get; private set; }
    }
}
