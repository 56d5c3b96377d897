/*
 * Splits text from a TextReader into typed tokens (group start and end, delimiter, literal,
 * number, identifier, comment, whitespace and registered symbols), using characters, predicates
 * and regular expressions configured on Tokenizer. CreateReader hands that configuration to a
 * private TokenReader. Its ReadToken scans one character at a time through Consume, which tracks
 * offset, line and column and also records the consumed text as the token's raw value. Read and
 * Peek share a queue, so peeked tokens and tokens produced by a registered sub-tokenizer come out
 * in order before scanning resumes. Each new token passes through OnTokenCreated, where
 * identifiers can be reclassified, and errors are raised as ParseException carrying a line and
 * column.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Exceptions;
using update.Lib.Contracts.Parse;

namespace update.Lib.Parse
{
    /// <summary>
    /// Represents a tokenizer that is able to transform a text source into tokens <see cref="ITokenReader"/>.
    /// </summary>
    public class Tokenizer
    {
        public Tokenizer()
        { }

        /// <summary>
        /// Gets the regex used for identifiers.
        /// </summary>
        protected virtual Regex RexIdentifier
        {
            get
            {
                // Created on first use and cached in the field. The pattern accepts letters,
                // digits, underscore and dot, so values like "a.b" or "1x" count as identifiers.
                return _rexIdentifier ??
                       (_rexIdentifier = new Regex("^[A-Za-z_.0-9]+$", RegexOptions.Compiled | RegexOptions.Singleline));
            }
        }

        /// <summary>
        /// Gets the regex used for decimal numbers.
        /// </summary>
        protected virtual Regex RexNumber
        {
            get
            {
                // Accepts an optional leading minus, digits, and an optional dot followed by
                // optional digits, so "12", "12." and "-3.5" match but ".5" does not.
                return _rexNumber ??
                       (_rexNumber = new Regex(@"^[-]?[0-9]+(\.[0-9]*)?$", RegexOptions.Compiled | RegexOptions.Singleline));
            }
        }

        /// <summary>
        /// Gets the regex used for whole numbers.
        /// </summary>
        protected virtual Regex RexNumberFull
        {
            get
            {
                // Whole numbers only: "-42" matches and "4.2" does not. OnTokenCreated tries this
                // before RexNumber.
                return _rexNumberFull ??
                       (_rexNumberFull = new Regex(@"^-?[0-9]+$", RegexOptions.Compiled | RegexOptions.Singleline));
            }
        }

        /// <summary>
        /// The two literal pairs default to double and single quotes. The default IsLiteralEnd
        /// accepts only the end character that belongs to the start character that opened the
        /// literal.
        /// </summary>
        public char LiteralStartCharacter
        {
            get { return _literalStart; }
            set { _literalStart = value; }
        }
        public char LiteralEndCharacter
        {
            get { return _literalEnd; }
            set { _literalEnd = value; }
        }

        /// <summary>
        /// Inside a literal this character is dropped, and the character after it is passed to
        /// TranslateEscapedCharacter.
        /// </summary>
        public char LiteralEscapeCharacter
        {
            get { return _literalEscape; }
            set { _literalEscape = value; }
        }

        public char AlternateLiteralStartCharacter
        {
            get { return _alternateLiteralStart; }
            set { _alternateLiteralStart = value; }
        }
        public char AlternateLiteralEndCharacter
        {
            get { return _alternateLiteralEnd; }
            set { _alternateLiteralEnd = value; }
        }

        /// <summary>
        /// Group characters become standalone GroupStart and GroupEnd tokens, which ReadGroup
        /// counts to find the matching close.
        /// </summary>
        public char GroupStartCharacter
        {
            get { return _groupStart; }
            set { _groupStart = value; }
        }
        public char GroupEndCharacter
        {
            get { return _groupEnd; }
            set { _groupEnd = value; }
        }

        /// <summary>
        /// Becomes a standalone Delimiter token and ends any token being scanned before it.
        /// </summary>
        public char DelimiterCharacter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }

        /// <summary>
        /// The only character that advances the line counter in Consume. It is also what an escaped
        /// LiteralLinefeedCharacter turns into, so '\r' counts as an ordinary column.
        /// </summary>
        public char Linefeed
        {
            get { return _linefeed; }
            set { _linefeed = value; }
        }

        /// <summary>
        /// With the default escape, "\n" inside a literal yields the Linefeed character; an
        /// unescaped 'n' has no special meaning.
        /// </summary>
        public char LiteralLinefeedCharacter
        {
            get { return _literalLinefeedCharacter; }
            set { _literalLinefeedCharacter = value; }
        }

        /// <summary>
        /// Used by the default IsCommentStart, which tests it against the token text gathered so
        /// far while the token's type is still undecided.
        /// </summary>
        public string CommentStart
        {
            get { return _commentStart; }
            set { _commentStart = value; }
        }

        /// <summary>
        /// Used by the default IsCommentEnd, which checks whether the growing comment text ends
        /// with this string.
        /// </summary>
        public string CommentEnd
        {
            get { return _commentEnd; }
            set { _commentEnd = value; }
        }

        /// <summary>
        /// When set, each predicate fully replaces the default character test in its Is... method.
        /// The literal end predicate also receives the character that opened the literal.
        /// </summary>
        public Predicate<char> LiteralStartPredicate { get; set; }
        public Func<char, char, bool> LiteralEndPredicate { get; set; }

        public Predicate<char> GroupStartPredicate { get; set; }
        public Predicate<char> GroupEndPredicate { get; set; }
        public Predicate<char> DelimiterPredicate { get; set; }

        /// <summary>
        /// When set, these replace the regex checks in IsNumber and IsIdentifier during scanning;
        /// OnTokenCreated still uses the regexes directly.
        /// </summary>
        public Predicate<string> NumberPredicate { get; set; }
        public Predicate<string> IdentifierPredicate { get; set; }

        /// <summary>
        /// Both receive the whole text gathered for the token so far, not a single character.
        /// </summary>
        public Predicate<string> CommentStartPredicate { get; set; }
        public Predicate<string> CommentEndPredicate { get; set; }

        /// <summary>
        /// Gets or sets whether tokens must match case to be considered known.
        /// </summary>
        /// <remarks>Default is <c>false</c>.</remarks>
        public bool CaseSensitive { get; set; }

        public ITokenReader CreateReader([NotNull] TextReader reader)
        {
            return CreateReader(reader, null);
        }
        public ITokenReader CreateReader([NotNull] TextReader reader, IParsePosition positionBias)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            return positionBias == null
                ? new TokenReader(this, reader)
                {
                }
                : new TokenReader(this, reader)
                {
                    LinePosBias = positionBias.LinePos - 1, CharPosBias = positionBias.CharPos - 1
                };
        }

        public void AddToken(string token, TokenType tokenType)
        {
            AddToken(token, tokenType, null);
        }
        public void AddToken([NotNull] string token, TokenType tokenType, Tokenizer tokenizer)
        {
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            if (token.Length <= 0)
            {
                throw new ArgumentException("An token must not be at least 1 character long.");
            }

            // The dictionary and its comparer are created on the first AddToken, so CaseSensitive
            // must be set before then; changing it later does not change the comparer.
            if (_knownTokens == null)
            {
                _knownTokens = new Dictionary<string, KnownToken>(CaseSensitive
                    ? StringComparer.CurrentCulture
                    : StringComparer.CurrentCultureIgnoreCase);
            }

            // Adding a token that already exists (per the comparer) replaces its type and
            // sub-tokenizer. A non-null tokenizer is later given the same TextReader right after
            // this token is scanned.
            _knownTokens[token] = new KnownToken
            {
                TokenType = tokenType,
                Tokenizer = tokenizer
            };
        }
        public bool RemoveToken([NotNull] string token)
        {
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            // Returns false both when nothing was ever registered and when the token is absent.
            if (_knownTokens == null)
            {
                return false;
            }

            return _knownTokens.Remove(token);
        }

        /// <summary>
        /// Factory for every token ReadToken produces; override it to return a derived token type.
        /// </summary>
        [NotNull]
        protected virtual Token CreateToken()
        {
            return new Token();
        }

        /// <summary>
        /// Called when a token is created.
        /// This allows for token adjustments.
        /// </summary>
        /// <remarks>Implementing classes should call this method to allow inheritors to adjust token types.</remarks>
        /// <param name="token">The created token.</param>
        protected virtual void OnTokenCreated([NotNull] Token token)
        {
            if (token.TokenType == TokenType.Literal)
            {
            }
            else if (token.TokenType == TokenType.Identifier)
            {
                // An identifier whose whole value matches either number pattern becomes a Number
                // before the registered-token lookup is tried.
                if (RexNumberFull.IsMatch(token.Value) || RexNumber.IsMatch(token.Value))
                {
                    token.TokenType = TokenType.Number;
                }
                else if (_knownTokens != null)
                {
                    KnownToken knownToken;
                    // Exact lookup through the dictionary's comparer, so it honours CaseSensitive,
                    // unlike the prefix scans in ReadToken.
                    if (_knownTokens.TryGetValue(token.Value, out knownToken))
                    {
                        token.TokenType = knownToken.TokenType;
                    }
                }
            }
        }

        protected virtual bool IsGroupStart(char ch)
        {
            if (GroupStartPredicate != null)
            {
                return GroupStartPredicate(ch);
            }

            return ch == GroupStartCharacter;
        }

        protected virtual bool IsGroupEnd(char ch)
        {
            if (GroupEndPredicate != null)
            {
                return GroupEndPredicate(ch);
            }

            return ch == GroupEndCharacter;
        }

        protected virtual bool IsLiteralStart(char ch)
        {
            if (LiteralStartPredicate != null)
            {
                return LiteralStartPredicate(ch);
            }

            return ch == LiteralStartCharacter || ch == AlternateLiteralStartCharacter;
        }

        /// <summary>
        /// The default pairs each end character with its own start, so a literal opened with '"' is
        /// not closed by '\''.
        /// </summary>
        protected virtual bool IsLiteralEnd(char ch, char literalStartCharacter)
        {
            if (LiteralEndPredicate != null)
            {
                return LiteralEndPredicate(ch, literalStartCharacter);
            }

            return (ch == LiteralEndCharacter && literalStartCharacter == LiteralStartCharacter)
                   || (ch == AlternateLiteralEndCharacter && literalStartCharacter == AlternateLiteralStartCharacter);
        }

        protected virtual bool IsDelimiter(char ch)
        {
            if (DelimiterPredicate != null)
            {
                return DelimiterPredicate(ch);
            }

            return ch == DelimiterCharacter;
        }

        protected virtual bool IsIdentifier(string value)
        {
            if (IdentifierPredicate != null)
            {
                return IdentifierPredicate(value);
            }

            return RexIdentifier.IsMatch(value);
        }

        protected virtual bool IsNumber(string value)
        {
            if (NumberPredicate != null)
            {
                return NumberPredicate(value);
            }

            return RexNumber.IsMatch(value);
        }

        /// <summary>
        /// No predicate can replace this; only the configured Linefeed character counts.
        /// </summary>
        protected virtual bool IsLinefeed(char ch)
        {
            return _linefeed == ch;
        }

        protected virtual bool IsCommentStart(string value)
        {
            return CommentStartPredicate != null
                ? CommentStartPredicate(value)
                : value.StartsWith(_commentStart, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// The comment token is complete as soon as its text ends with CommentEnd.
        /// </summary>
        protected virtual bool IsCommentEnd(string value)
        {
            return CommentEndPredicate != null
                ? CommentEndPredicate(value)
                : value.EndsWith(_commentEnd, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Formats the expected token types for the error messages in the Read overloads.
        /// </summary>
        private static readonly Converter<TokenType, string> _typeToStringConverter = n => n.ToString();

        private char _literalEnd = '"';
        private char _literalEscape = '\\';
        private char _literalStart = '"';

        private char _alternateLiteralEnd = '\'';
        private char _alternateLiteralStart = '\'';

        /// <summary>
        /// Character for the value delimiter.
        /// </summary>
        private char _delimiter = ',';

        private char _groupEnd = ')';
        private char _groupStart = '(';
        private char _linefeed = '\n';
        private char _literalLinefeedCharacter = 'n';

        private string _commentStart = "/*";
        private string _commentEnd = "*/";

        private Regex _rexIdentifier;
        private Regex _rexNumber;
        private Regex _rexNumberFull;

        /// <summary>
        /// Registered tokens, null until the first AddToken. ReadToken reads this field directly to
        /// find symbols by prefix.
        /// </summary>
        private IDictionary<string, KnownToken> _knownTokens;

        /// <summary>
        /// Represents a known tokenizer token.
        /// </summary>
        private class KnownToken
        {
            /// <summary>
            /// Type given to a scanned token whose text matches the key.
            /// </summary>
            public TokenType TokenType { get; set; }

            /// <summary>
            /// Optional tokenizer that reads the input following this token; see the end of
            /// ReadToken.
            /// </summary>
            public Tokenizer Tokenizer { get; set; }
        }

        /// <summary>
        /// Represents a source token reader.
        /// </summary>
        private sealed class TokenReader : ITokenReader
        {
            public TokenReader([NotNull] Tokenizer tokenizer, [NotNull] TextReader reader)
            {
                if (tokenizer == null)
                {
                    throw new ArgumentNullException("tokenizer");
                }
                if (reader == null)
                {
                    throw new ArgumentNullException("reader");
                }

                _reader = reader;
                _tokenizer = tokenizer;
            }

            /// <summary>
            /// Offsets that LinePos and CharPos add to the reader's 1-based counters; CreateReader
            /// sets them from a position bias.
            /// </summary>
            public int LinePosBias { private get; set; }
            public int CharPosBias { private get; set; }

            /// <summary>
            /// Gets or sets whether matching tokens should be ignored.
            /// </summary>
            public Predicate<Token> SkipPredicate { get; set; }

            /// <summary>
            /// Only marks the reader as disposed; the TextReader passed in is not closed here.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Position of the next unread character, shifted by the bias. ReadToken captures it
            /// before a token starts to stamp the token's position.
            /// </summary>
            public int LinePos
            {
                get { return _linePos + LinePosBias; }
            }

            public int CharPos
            {
                get { return _charPos + CharPosBias; }
            }

            /// <summary>
            /// Peeked tokens, including those queued by a sub-tokenizer, are served first. The
            /// returned token is remembered so Throw can report its position.
            /// </summary>
            Token ITokenReader.Read()
            {
                if (_peekTokens.Count > 0)
                {
                    _currentToken = _peekTokens.Dequeue();
                }
                else
                {
                    _currentToken = ReadToken();
                }

                return _currentToken;
            }
            /// <summary>
            /// Consumes one token and raises a ParseException when input has ended or when the
            /// token's type is none of those listed; the message lists every expected type, joined
            /// by commas.
            /// </summary>
            Token ITokenReader.Read(params TokenType[] expectedTokenTypes)
            {
                Token currentToken = ((ITokenReader)this).Read();
                if (currentToken == null)
                {
                    Throw(string.Format("Unexpected end of expression. Expected '{0}'",
                        string.Join(",", Array.ConvertAll(expectedTokenTypes, _typeToStringConverter))));
                }
                else if (expectedTokenTypes.Any(tokenType => tokenType == currentToken.TokenType))
                {
                    return currentToken;
                }
                else
                {
                    var values = string.Join(",", Array.ConvertAll(expectedTokenTypes, _typeToStringConverter));

                    Throw(string.Format("Unexpected token of type '{0}'. Expected '{1}'", currentToken.TokenType,
                        values));
                }

                return currentToken;
            }
            /// <summary>
            /// Checks end of input first, then the type, then the optional value predicate; the
            /// token stays consumed even when a check fails.
            /// </summary>
            Token ITokenReader.Read(TokenType expectedTokenType, Predicate<string> match)
            {
                Token currentToken = ((ITokenReader)this).Read();
                if (currentToken == null)
                {
                    Throw(string.Format("Unexpected end of expression. Expected '{0}'", expectedTokenType));
                }
                else if (expectedTokenType != currentToken.TokenType)
                {
                    Throw(string.Format("Unexpected token of type '{0}'. Expected '{1}'", currentToken.TokenType,
                        expectedTokenType));
                }
                else if (match != null && !match(currentToken.Value))
                {
                    Throw(string.Format("Unexpected value for token '{0}'.", currentToken.TokenType));
                }

                return currentToken;
            }

            Token ITokenReader.Peek()
            {
                if (_peekTokens.Count <= 0)
                {
                    // ReadToken may enqueue sub-tokenizer tokens while it runs, so the queue is
                    // rebuilt with the newly read token first and those tokens after it, the order
                    // Read would return. At end of input the null token is queued too, so Peek and
                    // the next Read both return null.
                    Token token = ReadToken();
                    Token[] subTokens = _peekTokens.ToArray();
                    _peekTokens.Clear();
                    _peekTokens.Enqueue(token);
                    foreach (Token subToken in subTokens)
                    {
                        _peekTokens.Enqueue(subToken);
                    }
                }

                return _peekTokens.Peek();
            }
            /// <summary>
            /// At end of input Peek yields null, which matches only when TokenType.Unknown is among
            /// the expected types.
            /// </summary>
            bool ITokenReader.Is(params TokenType[] expectedTokenTypes)
            {
                Token peekedToken = ((ITokenReader)this).Peek();
                return peekedToken == null
                    ? expectedTokenTypes.Any(tokenType => tokenType == TokenType.Unknown)
                    : expectedTokenTypes.Any(tokenType => tokenType == peekedToken.TokenType);
            }
            /// <summary>
            /// Unlike the params overload, end of input never matches here.
            /// </summary>
            bool ITokenReader.Is(TokenType expectedTokenType, Predicate<string> match)
            {
                Token peekedToken = ((ITokenReader)this).Peek();
                if (peekedToken == null)
                {
                    return false;
                }
                if (expectedTokenType != peekedToken.TokenType)
                {
                    return false;
                }
                if (match != null && !match(peekedToken.Value))
                {
                    return false;
                }

                return true;
            }

            string ITokenReader.ReadGroup(bool excludeStartAndEnd)
            {
                // While this flag is set, ReadToken turns any run of characters that is not a
                // group, delimiter, literal or whitespace into a Literal token, so arbitrary text
                // inside the group is accepted without throwing. Tokens peeked before this call
                // were already scanned normally.
                _isReadGroup = true;
                try
                {
                    using (var writer = new StringWriter())
                    {
                        // Throws unless the next token is a GroupStart. RawValue holds every
                        // character consumed for a token, surrounding whitespace included, so
                        // joining raw values reproduces the source text.
                        Token token = ((ITokenReader)this).Read(TokenType.GroupStart);
                        if (!excludeStartAndEnd)
                        {
                            if (token != null)
                            {
                                writer.Write(token.RawValue);
                            }
                        }

                        // Nesting depth: each GroupStart raises it and each GroupEnd lowers it,
                        // and the loop ends at the GroupEnd matching the first one. For "(a (b))"
                        // the depth goes 1, 2, 1, 0, giving "(a (b))", or "a (b)" when
                        // excludeStartAndEnd is set.
                        int groupsOpenedCount = 1;
                        while (groupsOpenedCount > 0)
                        {
                            token = ((ITokenReader)this).Read();
                            if (token == null)
                            {
                                Throw("Unexpected end of expression.");
                            }
                            else
                            {
                                // Only the closing GroupEnd at depth one is left out; nested group
                                // characters are always copied.
                                if (!(excludeStartAndEnd && groupsOpenedCount == 1 && token.TokenType == TokenType.GroupEnd))
                                {
                                    writer.Write(token.RawValue);
                                }

                                if (token.TokenType == TokenType.GroupStart)
                                {
                                    groupsOpenedCount++;
                                }
                                else if (token.TokenType == TokenType.GroupEnd)
                                {
                                    groupsOpenedCount--;
                                }
                            }
                        }
                        return writer.ToString();
                    }
                }
                finally
                {
                    // Reset in finally so that a ParseException does not leave the reader in group
                    // mode.
                    _isReadGroup = false;
                }
            }

            /// <summary>
            /// Never returns. The position comes from the last token returned by Read, or from the
            /// reader's current position when no token has been read yet.
            /// </summary>
            [ContractAnnotation("=> halt")]
            private void Throw(string message)
            {
                if (_currentToken == null)
                {
                    throw new ParseException(message)
                    {
                        LinePos = LinePos,
                        CharPos = CharPos,
                    };
                }

                throw new ParseException(message)
                {
                    LinePos = _currentToken.LinePos,
                    CharPos = _currentToken.CharPos,
                };
            }

            private void OnTokenCreated(Token token)
            {
                _tokenizer.OnTokenCreated(token);
            }

            private void Dispose(bool disposing)
            {
                if (!disposing || _disposed)
                {
                    return;
                }

                _disposed = true;
            }

            /// <summary>
            /// Scans one token per pass of the outer loop and repeats while SkipPredicate rejects
            /// the result. Returns null when no character was consumed and no whitespace skipped,
            /// which happens at end of input.
            /// </summary>
            private Token ReadToken()
            {
                Token result;
                bool skip;

                IDictionary<string, KnownToken> knownTokens = _tokenizer._knownTokens;
                do
                {
                    int peek;
                    char ch;

                    // Despite its name, this buffer receives every character consumed for the
                    // token: leading whitespace, the token text and, when a whitespace character
                    // ended it, that character too. It becomes the token's RawValue.
                    var whitespace = new StringBuilder();

                    // Leading whitespace is consumed here so the token's offset and position are
                    // taken at its first real character.
                    while (true)
                    {
                        peek = _reader.Peek();
                        if (peek < 0)
                        {
                            break;
                        }

                        ch = unchecked(((char)peek));
                        if (!char.IsWhiteSpace(ch))
                        {
                            break;
                        }

                        Consume(whitespace);
                    }

                    var tokenType = TokenType.Unknown;
                    // isString marks a literal that was closed, so an empty literal still yields
                    // an empty-string value.
                    bool isString = false;
                    bool isLiteral = false;
                    bool isEscapeMode = false;

                    bool keepCharacter;
                    // Stays '\0' until a literal opens; IsLiteralEnd uses it to pair the end
                    // character with the start.
                    char literalStartCharacter = '\0';
                    var sb = new StringBuilder();
                    // Registered token matched by prefix or by exact text. If it has a
                    // sub-tokenizer, that tokenizer runs after this token is built.
                    KnownToken knownToken = null;

                    // Parsing loop.
                    // This will eat the reader and will add each token.
                    int tokenCharOffset = _charOffset;
                    int tokenLinePos = LinePos;
                    int tokenCharPos = CharPos;
                    string value;
                    while (true)
                    {
                        // True means the character that ended the loop is consumed after it, as
                        // for a closing quote, a comment's last character or a whitespace
                        // character. False leaves it for the next token.
                        keepCharacter = true;
                        peek = _reader.Peek();
                        if (peek < 0)
                        {
                            // End of the text: there is no character to keep.
                            keepCharacter = false;
                            break;
                        }

                        ch = unchecked((char)peek);
                        if (tokenType == TokenType.Comment)
                        {
                            // Store character until a comment ending is reached.
                            sb.Append(ch);
                            string lastChars = sb.ToString();
                            if (_tokenizer.IsCommentEnd(lastChars))
                            {
                                // Comment finished.
                                break;
                            }

                            Consume(whitespace);
                            continue;
                        }

                        if (isLiteral)
                        {
                            // The escape character was consumed without being stored; the
                            // translated character stands in for both.
                            if (isEscapeMode)
                            {
                                sb.Append(TranslateEscapedCharacter(ch));
                                isEscapeMode = false;
                                Consume(whitespace);
                                continue;
                            }

                            if (_tokenizer.IsLiteralEnd(ch, literalStartCharacter))
                            {
                                // Inside literal. End found.
                                isLiteral = false;
                                isString = true;
                                break;
                            }

                            if (ch == _tokenizer._literalEscape)
                            {
                                // Escape mode. Next character will be added with any special handling required.
                                isEscapeMode = true;
                                Consume(whitespace);
                                continue;
                            }

                            sb.Append(ch);
                            Consume(whitespace);
                            continue;
                        }

                        // White space is a universal break.
                        if (char.IsWhiteSpace(ch))
                        {
                            break;
                        }

                        if (_tokenizer.IsLiteralStart(ch))
                        {
                            if (_charOffset > tokenCharOffset)
                            {
                                // Token already stored (and unconsumed).
                                keepCharacter = false;
                                break;
                            }

                            // Start literal.
                            isLiteral = true;
                            literalStartCharacter = ch;
                            tokenType = TokenType.Literal;
                            // Drop the literal start character (continue value scanning with next character).
                            Consume(whitespace);
                            continue;
                        }

                        // Here literalStartCharacter is still '\0', so the default test matches
                        // only a start character configured as '\0'. A LiteralEndPredicate is
                        // called with '\0' as its second argument.
                        if (_tokenizer.IsLiteralEnd(ch, literalStartCharacter))
                        {
                            Throw("Unexpected literal terminating token.");
                        }

                        if (_tokenizer.IsGroupStart(ch))
                        {
                            // At the token start the character becomes a one-character GroupStart
                            // token. After other characters it ends the current token unconsumed
                            // and is read by the next call, so "f(" yields the identifier "f" and
                            // then "(".
                            if (_charOffset <= tokenCharOffset)
                            {
                                // Standalone token.
                                tokenType = TokenType.GroupStart;
                                sb.Append(ch);
                                Consume(whitespace);
                            }
                            // Token already stored (and unconsumed).
                            keepCharacter = false;
                            break;
                        }
                        if (_tokenizer.IsGroupEnd(ch))
                        {
                            if (_charOffset <= tokenCharOffset)
                            {
                                // Standalone token.
                                tokenType = TokenType.GroupEnd;
                                sb.Append(ch);
                                Consume(whitespace);
                            }
                            // Token already stored (and unconsumed).
                            keepCharacter = false;
                            break;
                        }
                        // Same rule as the group characters: "a,b" gives "a", "," and "b".
                        if (_tokenizer.IsDelimiter(ch))
                        {
                            if (_charOffset <= tokenCharOffset)
                            {
                                // Standalone token.
                                tokenType = TokenType.Delimiter;
                                sb.Append(ch);
                                // Dump delimiter.
                                Consume(whitespace);
                            }
                            // Token already stored (and unconsumed).
                            keepCharacter = false;
                            break;
                        }

                        // The character is appended tentatively; branches that reject it remove it
                        // again with sb.Length-- and leave it unconsumed for the next token.
                        sb.Append(ch);
                        string chars = sb.ToString();
                        if (tokenType == TokenType.Identifier)
                        {
                            // Example: in "abc+" the '+' fails the identifier pattern, so the
                            // token is "abc" and '+' starts the next token.
                            if (!_tokenizer.IsIdentifier(chars))
                            {
                                // Invalid character. Possibly split an identifier in two.
                                keepCharacter = false;
                                sb.Length--;
                                break;
                            }
                        }
                        else if (tokenType == TokenType.Number)
                        {
                            // Example: "12a" fails the number pattern but passes the identifier
                            // one, so scanning continues as an identifier, while "12+" ends the
                            // number at "12".
                            if (!_tokenizer.IsNumber(chars))
                            {
                                if (_tokenizer.IsIdentifier(chars))
                                {
                                    // Maybe/likely at this point we are dealing with an identifier. Switch to identifier mode.
                                    tokenType = TokenType.Identifier;
                                }
                                else
                                {
                                    // Invalid character. Possibly just splits the number token and belongs to next token or is invalid.
                                    keepCharacter = false;
                                    sb.Length--;
                                    break;
                                }
                            }
                        }
                        else if (tokenType == TokenType.Symbol)
                        {
                            Debug.Assert((sb.Length > 1));

                            // Be optimistic here: As long as we got at least a chance of finding the symbol we are fine.
                            // We do not want to invalidate something like "<=asd" or stop at "aaa" (possibly hiding the better match "aaaa").
                            if (knownTokens != null)
                            {
                                bool found = false;
                                foreach (KeyValuePair<string, KnownToken> pair in knownTokens)
                                {
                                    // This prefix test is culture-sensitive, whereas the
                                    // first-character lookup below uses an ordinal comparison.
                                    if (pair.Key.StartsWith(chars, StringComparison.CurrentCulture))
                                    {
                                        // Found an estimated starting match. Keep going.
                                        found = true;
                                        break;
                                    }
                                }

                                if (!found)
                                {
                                    // No symbol starts with the characters given. Revert symbol to previous state.
                                    keepCharacter = false;
                                    sb.Length--;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Nothing set yet.
                            if (_isReadGroup)
                            {
                                // Later characters of the run also reach this branch, because
                                // Literal is not one of the types handled above, so they keep the
                                // type Literal until a separator ends the run.
                                tokenType = TokenType.Literal;
                            }
                            else if (_tokenizer.IsCommentStart(chars))
                            {
                                tokenType = TokenType.Comment;
                            }
                            else if (_tokenizer.IsNumber(chars))
                            {
                                tokenType = TokenType.Number;
                            }
                            else if (_tokenizer.IsIdentifier(chars))
                            {
                                tokenType = TokenType.Identifier;
                            }
                            else
                            {
                                // While no rule matches, the type stays Unknown and scanning
                                // continues. For example, "-5" is unmatched at "-" and becomes a
                                // Number at "-5", unless a registered token starts with "-", in
                                // which case that token's type is taken here.
                                string tokenValue = sb.ToString();
                                tokenType = TokenType.Unknown;
                                if (knownTokens != null)
                                {
                                    foreach (var pair in knownTokens)
                                    {
                                        // Ordinal prefix match: the first registered key that
                                        // starts with the text so far decides the type, in the
                                        // dictionary's enumeration order.
                                        if (pair.Key.StartsWith(tokenValue, StringComparison.Ordinal))
                                        {
                                            // Store known symbol for a possible late lookup.
                                            knownToken = pair.Value;
                                            tokenType = knownToken.TokenType;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        Consume(whitespace);
                    }

                    if (isLiteral)
                    {
                        // No ending for the literal was found.
                        Throw("Unterminated string literal.");
                    }

                    if (_charOffset <= tokenCharOffset)
                    {
                        // No token read.
                        if (whitespace.Length > 0)
                        {
                            // Reached for example with trailing whitespace at end of input; the
                            // result is a Whitespace token with a null Value.
                            tokenType = TokenType.Whitespace;
                            keepCharacter = false;
                        }
                        else
                        {
                            return null;
                        }
                    }

                    // Raised when the token ends still unmatched, such as a lone '@' with no
                    // tokens registered.
                    if (tokenType == TokenType.Unknown)
                    {
                        Throw(string.Format("Unexpected token '{0}'.", sb.ToString()));
                    }

                    // Consumes the closing quote, the last comment character or the whitespace
                    // that ended the token. The quote and the whitespace become raw text only; the
                    // comment character is already in Value.
                    if (keepCharacter)
                    {
                        Consume(whitespace);
                    }

                    value = null;
                    if (sb.Length > 0)
                    {
                        value = sb.ToString();
                    }
                    else if (isString)
                    {
                        // An empty string is not considered for sb.Length, so we have to check it here.
                        value = string.Empty;
                    }

                    if (knownToken == null && tokenType == TokenType.Identifier && value != null &&
                        knownTokens != null)
                    {
                        // Try again: Since we only peek at the moment early maybe a better matching symbol was added late eg. ">a" -> ">=".
                        foreach (KeyValuePair<string, KnownToken> pair in knownTokens)
                        {
                            // Exact ordinal comparison, so a registered keyword scanned as an
                            // identifier takes that keyword's type and sub-tokenizer here.
                            if (string.CompareOrdinal(pair.Key, value) == 0)
                            {
                                // Store known symbol for a possible late lookup.
                                knownToken = pair.Value;
                                tokenType = knownToken.TokenType;
                                break;
                            }
                        }
                    }

                    result = _tokenizer.CreateToken();
                    result.LinePos = tokenLinePos;
                    result.CharPos = tokenCharPos;
                    result.TokenType = tokenType;
                    result.StartPos = tokenCharOffset;
                    // Length counts every character consumed from the token's first character,
                    // including a closing quote or trailing whitespace character, but not the
                    // leading whitespace.
                    result.Length = _charOffset - result.StartPos;
                    result.Value = value;
                    if (whitespace.Length > 0)
                    {
                        result.RawValue = whitespace.ToString();
                    }

                    // The tokenizer may still change the type here, so SkipPredicate sees the
                    // final type.
                    OnTokenCreated(result);
                    skip = IsSkipped(result);

                    // Push selected sub tokenizer tokens onto the stream.
                    if (knownToken != null && knownToken.Tokenizer != null)
                    {
                        ITokenReader subReader = knownToken.Tokenizer.CreateReader(_reader);
                        while (true)
                        {
                            Token nextToken = subReader.Read();
                            if (nextToken == null)
                            {
                                // End of stream reached.
                                break;
                            }

                            if (skip == false)
                            {
                                _peekTokens.Enqueue(nextToken);
                            }
                        }
                    }
                }
                while (skip);

                return result;
            }

            private bool IsSkipped(Token token)
            {
                if (SkipPredicate != null)
                {
                    return SkipPredicate(token);
                }

                return false;
            }

            /// <summary>
            /// Moves one character into the counters. After a linefeed the line is incremented and
            /// the column reset to 1, so CharPos names the column of the next character. Callers
            /// invoke it after Peek has returned a character.
            /// </summary>
            private void Consume(StringBuilder target)
            {
                int peek = _reader.Read();
                _charOffset++;
                if (_tokenizer.IsLinefeed(unchecked(((char)peek))))
                {
                    _linePos++;
                    _charPos = 1;
                }
                else
                {
                    _charPos++;
                }
                if (target != null)
                {
                    target.Append((char)peek);
                }
            }

            private char TranslateEscapedCharacter(char escapedCharacter)
            {
                // Quote and escape characters stand for themselves, and LiteralLinefeedCharacter
                // stands for Linefeed; with the defaults, \" gives '"' and \n gives '\n'. Any
                // other character after the escape raises a ParseException.
                if (escapedCharacter == _tokenizer._literalEnd ||
                    escapedCharacter == _tokenizer._literalStart ||
                    escapedCharacter == _tokenizer._alternateLiteralEnd ||
                    escapedCharacter == _tokenizer._alternateLiteralStart ||
                    (escapedCharacter == _tokenizer._literalEscape))
                {
                    return escapedCharacter;
                }
                if (escapedCharacter == _tokenizer._literalLinefeedCharacter)
                {
                    return _tokenizer._linefeed;
                }

                Throw("Unknown escaped sequence found in literal.");
                return escapedCharacter;
            }

            private readonly TextReader _reader;
            private readonly Tokenizer _tokenizer;

            // Character offset (not position)
            private int _charOffset;

            /// <summary>
            /// Tokens read ahead by Peek or queued from a sub-tokenizer; Read drains this queue
            /// before scanning again.
            /// </summary>
            private readonly Queue<Token> _peekTokens = new Queue<Token>();
            /// <summary>
            /// 1-based line and column of the next character to be consumed.
            /// </summary>
            private int _linePos = 1;
            private int _charPos = 1;

            private bool _disposed;
            private bool _isReadGroup;
            /// <summary>
            /// Last token returned by Read; Throw takes error positions from it.
            /// </summary>
            private Token _currentToken;
        }
    }
}
