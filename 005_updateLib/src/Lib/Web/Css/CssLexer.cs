/*
 * Turns CSS text from a TextReader into CssLexerToken objects, one per NextToken call. Besides
 * plain CSS it also recognises '//' line comments, '&' parent selectors and '!'-prefixed words.
 * Each call runs state handlers picked from a static table by state number. A handler reads
 * characters through LexerInputReader, which tracks line and column and allows any number of
 * characters to be pushed back. It builds token text in the shared _value buffer, queues one or
 * more tokens, and names the next state through StateMachineContext. A handler that returns false
 * makes NextToken throw a CssException.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using update.Lib.Contracts.Annotations;

#endregion

namespace update.Lib.Web.Css {

    public class CssLexer {
        #region Types

        /// <summary>
        /// Wraps the TextReader with a last-in-first-out pushback stack, so inputs given to Unread
        /// come back from Read in reverse order of being pushed. Each fresh character carries its
        /// own copy of the running position.
        /// </summary>
        private class LexerInputReader {
            readonly TextReader _reader;
            /// <summary>
            /// Pushed-back inputs; Read takes from here before touching the underlying reader.
            /// </summary>
            readonly Stack<LexerInput> _inputs = new Stack<LexerInput>();
            /// <summary>
            /// Position of the next character to be read; lines and columns both count from 1.
            /// </summary>
            readonly LexerPosition _position = new LexerPosition(1, 1);

            public LexerInputReader(TextReader reader) {
                _reader = reader;
            }

            /// <summary>
            /// Built from Read plus Unread, so the position moves forward and is then restored. At
            /// end of input the inner Read also sets EndOfInput.
            /// </summary>
            public LexerInput Peek() {
                LexerInput input = Read();
                if (input != null) {
                    Unread(input);
                }
                return input;
            }

            /// <summary>
            /// A fresh character gets a clone of the position taken before AdvancePosition runs, so
            /// later advances never change positions already handed out. EndOfInput becomes true
            /// the first time the reader returns -1 and is never reset.
            /// </summary>
            public LexerInput Read() {
                LexerInput input;
                if (_inputs.Count > 0) {
                    input = _inputs.Pop();
                } else {
                    int @char = _reader.Read();
                    if (@char == -1) {
                        EndOfInput = true;
                        return null;
                    }
                    input = new LexerInput {Char = @char, Position = _position.Clone()};
                }
                AdvancePosition(input);
                return input;
            }

            /// <summary>
            /// Rewinds the running position to where the input was first read, so reading it again
            /// yields the same position and advances from there as before.
            /// </summary>
            public void Unread(LexerInput input) {
                _inputs.Push(input);
                _position.Set(input.Position);
            }

            public bool EndOfInput { get; private set; }

            void AdvancePosition(LexerInput input) {
                int @char = input.Char;
                if (@char == 0x0a) {
                    _position.LineNo++;
                    _position.CharPos = 1;
                } else if (@char == 0x0d) {
                } else {
                    _position.CharPos++;
                }
            }
        }

        /// <summary>
        /// One character code, as returned by TextReader.Read (0 to 65535), together with the
        /// position where it was read.
        /// </summary>
        private class LexerInput {
            public int Char { get; set; }

            public LexerPosition Position { get; set; }

            public override string ToString() {
                // Debug text: position, then the character in angle brackets, then its hex code,
                // e.g. "<a> 0x61" for 'a'.
                return string.Format("{1} = <{0}> 0x{2:x}", (char)Char, Position, Char);
            }
        }
        #endregion

        #region Constants

        // The highest state number:
        private const int NumberOfStates = 12;

        /// <summary>
        /// Indexed directly by state number, so _stateHandlers[_state] is the handler for the
        /// current state.
        /// </summary>
        private static readonly StateHandler[] _stateHandlers;

        /// <summary>
        /// Used as a case-insensitive set of color names; the bool values are never read.
        /// </summary>
        static readonly IDictionary<string, bool> _htmlColors;

        #endregion

        #region Member Variables

        /// <summary>
        /// Handlers record their chosen next state here through EnterState. NextToken copies it
        /// into _state after each handler step.
        /// </summary>
        private readonly StateMachineContext _context;
        private readonly LexerInputReader _reader;
        /// <summary>
        /// A single handler step can produce several tokens, such as comment text plus its end
        /// marker, or three tokens for url(...). The extra tokens wait here, and later NextToken
        /// calls return them before reading more input.
        /// </summary>
        private readonly Queue<CssLexerToken> _tokens = new Queue<CssLexerToken>();
        /// <summary>
        /// Text of the token being built, shared by all handlers; every EnqueueToken copies and
        /// then empties it.
        /// </summary>
        private readonly StringBuilder _value;
        /// <summary>
        /// Last input appended to _value; its position becomes the token's end. Null means nothing
        /// has been written since the last clear.
        /// </summary>
        private LexerInput _lastInputInValue;

        /// <summary>
        /// Current state number, used as the index into _stateHandlers.
        /// </summary>
        private int _state;

        /// <summary>
        /// Returns false when the next input cannot continue or start a token; NextToken turns that
        /// into a CssException.
        /// </summary>
        private delegate bool StateHandler(CssLexer lexer);

        /// <summary>
        /// These numbers must match the order of the lambdas in the handler table built by the
        /// static constructor.
        /// </summary>
        private static class States {
            public const int Main = 1;
            public const int NegativeNumber = 2;
            public const int Number = 3;
            public const int String = 4;
            public const int CommentStart = 5;
            public const int SingleLineComment = 6;
            public const int MultiLineComment = 7;
            public const int Identifier = 8;
            public const int Variable = 9;
            public const int Operator = 10;
            public const int Unit = 11;
            public const int Url = 12;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// When true, Filter drops tokens whose IsComment is true at enqueue time, so they are
        /// never returned.
        /// </summary>
        public bool SkipComments { get; set; }
        private bool _isLenient = true;

        /// <summary>
        /// Defaults to true. When false, Warning throws instead of reporting, and StateUnit fails
        /// on a non-letter after the unit's first character.
        /// </summary>
        public bool IsLenient {
            get { return _isLenient; }
            set { _isLenient = value; }
        }

        /// <summary>
        /// Result of the latest NextToken call; reset to null at the start of every call.
        /// </summary>
        [CanBeNull]
        public CssLexerToken Token { get; private set; }

        public string Uri { get; set; }

        /// <summary>
        /// Receives warning text prefixed with the location; only called while IsLenient is true.
        /// </summary>
        public Action<string> WarningAction { get; set; }

        /// <summary>
        /// Reflects the reader's flag: true once the underlying TextReader has reported its end.
        /// </summary>
        public bool EndOfInput {
            get { return _reader.EndOfInput; }
        }

        #endregion

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static CssLexer() {
            // Slot 0 is null, so state numbers index the array directly. Each lambda calls a
            // private state method on the lexer it is given, which lets one static table serve
            // every instance.
            _stateHandlers = new StateHandler[] {
                null, // For convenient indexing starting at number 1.
                ctx => ctx.StateMain(),
                ctx => ctx.StateNegativeNumber(),
                ctx => ctx.StateNumber(),
                ctx => ctx.StateString(),
                ctx => ctx.StateCommentStart(),
                ctx => ctx.StateSingleLineComment(),
                ctx => ctx.StateMultiLineComment(),
                ctx => ctx.StateIdentifier(),
                ctx => ctx.StateVariable(),
                ctx => ctx.StateOperator(),
                ctx => ctx.StateUnit(),
                ctx => ctx.StateUri()
            };
            // Filled from the names of the HtmlColors enum members, compared ignoring case.
            _htmlColors = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            foreach (string value in Enum.GetNames(typeof(HtmlColors))) {
                _htmlColors.Add(value, true);
            }
        }

        /// <summary>
        /// Starts in the Main state; no input is read until the first NextToken call.
        /// </summary>
        public CssLexer(TextReader reader) {
            _value = new StringBuilder(128);
            _state = States.Main;
            _reader = new LexerInputReader(reader);
            _context = new StateMachineContext();
        }

        /// <summary>
        /// Setting true puts the lexer into the multi-line comment state, so lexing can begin
        /// inside an open comment. Setting false does nothing.
        /// </summary>
        public bool InComment {
            get { return _state == States.MultiLineComment; }
            set {
                if (value) {
                    _state = States.MultiLineComment;
                }
            }
        }

        /// <summary>
        /// Returns a queued token if one is waiting. Otherwise it runs handlers until one queues a
        /// token, returns the first of those, and leaves the rest in _tokens. Returns null once
        /// input ends without a new token.
        /// </summary>
        public CssLexerToken NextToken() {
            Token = null;
            if (_tokens.Count > 0) {
                return Token = _tokens.Dequeue();
            }
            // After a handler step, _state already equals the context's next state, so leftover
            // buffer text is dropped here. InComment changes only _state, so after it the two may
            // differ and the buffer is kept.
            if (_state == _context.NextState) {
                ClearValue();
            }
            // Stops as soon as the reader has seen end of input. A handler that reads to the end
            // therefore ends the loop after its step.
            while (!_reader.EndOfInput) {
                StateHandler handler = _stateHandlers[_state];
                bool success = handler(this);
                // The failing handler pushed back the offending character, so Peek finds it for
                // the message. A null Peek means the input ran out mid-token.
                if (!success) {
                    LexerInput input = _reader.Peek();
                    if (input == null) {
                        throw new CssException(
                            string.Format(
                                CultureInfo.InvariantCulture, "{0}: Unexpected end of input.", this.GetLocationString()));
                    }
                    throw new CssException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}: Unexpected character '{1}'.",
                            this.GetLocationString(),
                            input.Char));
                }
                // The state switch must happen before returning, because the next call resumes in
                // _state.
                if (_tokens.Count > 0) {
                    _state = _context.NextState;
                    return Token = _tokens.Dequeue();
                }
                _state = _context.NextState;
            }
            // Token was set to null at the top of the call, so exhausted input yields null.
            return Token;
        }

        /// <summary>
        /// Skips whitespace, then dispatches on the first significant character. Characters that
        /// begin multi-character tokens are pushed back so the chosen handler reads them from the
        /// start. Single-character punctuation is written and queued at once.
        /// </summary>
        private bool StateMain() {
            LexerInput input;
            while ((input = _reader.Read()) != null) {
                int @char = input.Char;
                if (IsWhitespace(@char)) {
                    continue;
                }
                if (@char == '"' || @char == '\'') {
                    _reader.Unread(input);
                    return EnterState(States.String);
                }
                if (@char >= '0' && @char <= '9') {
                    _reader.Unread(input);
                    return EnterState(States.Number);
                }
                // '-' is tested before IsOperatorStart, which also matches it, so a minus can
                // still become a number or an identifier.
                if (@char == '-') {
                    _reader.Unread(input);
                    return EnterState(States.NegativeNumber);
                }
                // '/' likewise goes to StateCommentStart first, which falls back to an operator
                // token.
                if (@char == '/') {
                    _reader.Unread(input);
                    return EnterState(States.CommentStart);
                }
                if (IsOperatorStart(@char)) {
                    _reader.Unread(input);
                    return EnterState(States.Operator);
                }
                // Each single-character token is written, queued and followed by Main again. For
                // '@', the at-rule name that follows is lexed as a separate identifier.
                if (@char == ':') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.Colon)
                        .EnterState(States.Main);
                }
                if (@char == '@') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.AtRuleStart)
                        .EnterState(States.Main);
                }
                if (@char == ';') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.Semicolon)
                        .EnterState(States.Main);
                }
                if (@char == ',') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.Comma)
                        .EnterState(States.Main);
                }
                if (@char == '[') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.AttributeSelectorStart)
                        .EnterState(States.Main);
                }
                if (@char == ']') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.AttributeSelectorEnd)
                        .EnterState(States.Main);
                }
                if (@char == '{') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.RuleStart)
                        .EnterState(States.Main);
                }
                if (@char == '}') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.RuleEnd)
                        .EnterState(States.Main);
                }
                if (@char == '(') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.OpenParenthesis)
                        .EnterState(States.Main);
                }
                if (@char == ')') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.CloseParenthesis)
                        .EnterState(States.Main);
                }
                // Hash is queued alone and the name is lexed next by StateIdentifier. That state
                // accepts digits, so "#0a0" yields Hash and then "0a0".
                if (@char == '#') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.Hash)
                        .EnterState(States.Identifier);
                }
                // '.' is always a Dot token, so ".5" gives Dot followed by Number "5".
                if (@char == '.') {
                    return WriteValue(input)
                        .EnqueueToken(input.Position, LexerTokenType.Dot)
                        .EnterState(States.Main);
                }
                // Whitespace directly after '&' is appended to the ParentSelector token's value,
                // e.g. "& " gives the value "& ".
                if (@char == '&') {
                    WriteValue(input);
                    LexerInput whiteSpaceCheckInput = _reader.Peek();
                    if (whiteSpaceCheckInput != null && IsWhitespace(whiteSpaceCheckInput.Char)) {
                        AddWhile(IsWhitespace);
                    }
                    return EnqueueToken(input.Position, LexerTokenType.ParentSelector).EnterState(States.Main);
                }
                // Identifiers must start with an ASCII letter or '_'; any other character,
                // including non-ASCII letters, reaches the failure below.
                if (IsIdentifierStart(@char)) {
                    _reader.Unread(input);
                    return EnterState(States.Identifier);
                }
                // The unknown character is pushed back and false returned, so NextToken reports it
                // as unexpected.
                _reader.Unread(input);
                return false;
            }
            // Reached only when input ran out while skipping whitespace; nothing is queued.
            return true;
        }

        /// <summary>
        /// Consumes the '-' and inspects the character after it. A digit returns the '-' to the
        /// reader so StateNumber lexes a signed number. Whitespace or a separator makes the '-' a
        /// lone Operator. A letter or '_' hands over to StateIdentifier, as in "-moz-box". Anything
        /// else, including end of input, fails.
        /// </summary>
        private bool StateNegativeNumber() {
            LexerInput input = _reader.Read();
            if (input == null) {
                return false;
            }
            LexerInput peekInput = _reader.Peek();
            if (peekInput == null) {
                return false;
            }
            int @char = peekInput.Char;
            if (@char >= '0' && @char <= '9') {
                _reader.Unread(input);
                return EnterState(States.Number);
            }
            if (IsWhitespace(@char) || IsSeparator(@char)) {
                return WriteValue(input)
                    .EnqueueToken(input.Position, LexerTokenType.Operator)
                    .EnterState(States.Main);
            }
            if (IsIdentifierStart(@char)) {
                _reader.Unread(input);
                return EnterState(States.Identifier);
            }
            return false;
        }

        /// <summary>
        /// Collects a number made of an optional leading sign, digits, optional decimals and an
        /// exponent. If a letter or '%' follows, it queues the Number and moves to StateUnit.
        /// Whitespace, a separator or end of input finishes a plain Number.
        /// </summary>
        private bool StateNumber() {
            LexerInput firstInput = null;
            LexerInput input;
            while ((input = _reader.Read()) != null) {
                if (firstInput == null) {
                    firstInput = input;
                }
                int @char = input.Char;
                // The sign is only valid as the first character; _value was emptied when the
                // previous token was queued.
                if (_value.Length == 0 && (@char == '-' || @char == '+')) {
                    WriteValue(input);
                    continue;
                }
                if (@char >= '0' && @char <= '9') {
                    WriteValue(input);
                    continue;
                }
                if (IsWhitespace(@char)) {
                    _reader.Unread(input);
                    break;
                }
                // A '.' must be followed by at least one digit, otherwise the handler fails and
                // NextToken throws.
                if (@char == '.') {
                    WriteValue(input);
                    if (!AddNumberDecimalDigits()) {
                        return false;
                    }
                    continue;
                }
                // Only uppercase 'E' starts an exponent. Lowercase 'e' is a letter and so starts a
                // unit instead.
                if (@char == 'E') {
                    if (!AddNumberExponent()) {
                        return false;
                    }
                    continue;
                }
                // The unit's first character is pushed back for StateUnit: "10px" gives Number
                // "10", then Unit "px".
                if (IsDimensionStart(@char)) {
                    _reader.Unread(input);
                    return EnqueueToken(firstInput.Position, LexerTokenType.Number)
                        .EnterState(States.Unit);
                }
                if (IsSeparator(@char)) {
                    _reader.Unread(input);
                    break;
                }
                _reader.Unread(input);
                return false;
            }
            // No character could be read at all, so there is no number.
            if (firstInput == null) {
                return false;
            }
            return EnqueueToken(firstInput.Position, LexerTokenType.Number)
                .EnterState(States.Main);
        }

        /// <summary>
        /// The opening quote picks the terminator; the other quote kind is ordinary content. Both
        /// quotes and any escapes stay in the value exactly as written. The token ends at the
        /// closing quote.
        /// </summary>
        private bool StateString() {
            LexerInput prefixInput = _reader.Read();
            if (prefixInput == null) {
                return false;
            }
            int prefix = prefixInput.Char;
            WriteValue(prefixInput);
            LexerInput input;
            while ((input = _reader.Read()) != null) {
                int @char = input.Char;
                // The backslash is kept in the value and AddEscapeSequence validates what follows;
                // an invalid escape fails the whole string.
                if (@char == '\\') {
                    WriteValue(input);
                    if (!AddEscapeSequence()) {
                        return false;
                    }
                    continue;
                }
                if (@char == prefix) {
                    WriteValue(input);
                    return EnqueueToken(prefixInput.Position, input.Position, LexerTokenType.String)
                        .EnterState(States.Main);
                }
                WriteValue(input);
            }
            // Input ended before the closing quote: nothing is queued, and NextToken then returns
            // null because the reader is exhausted.
            return true;
        }

        private bool StateCommentStart() {
            LexerInput input = Add();
            LexerInput peekInput = _reader.Peek();
            if (peekInput != null) {
                int @char = peekInput.Char;
                if (@char == '*') {
                    Add();
                    return EnqueueToken(input.Position, LexerTokenType.MultiLineCommentStart)
                        .EnterState(States.MultiLineComment);
                }
                if (@char == '/') {
                    Add();
                    return EnqueueToken(input.Position, LexerTokenType.SingleLineCommentStart)
                        .EnterState(States.SingleLineComment);
                }
            }
            return EnqueueToken(input.Position, LexerTokenType.Operator).EnterState(States.Main);
        }

        /// <summary>
        /// Collects text up to the LF, which is consumed but not included. A CR is held back and
        /// written only if something other than LF follows, so a CRLF line end leaves no trace
        /// while a lone CR stays in the text. For "// a\r\n" the Comment value is " a".
        /// </summary>
        private bool StateSingleLineComment() {
            LexerInput cr = null;
            LexerInput firstInput = null;
            LexerInput input;
            while ((input = _reader.Read()) != null) {
                if (firstInput == null) {
                    firstInput = input;
                }
                int @char = input.Char;
                if (@char == 0x0d) {
                    if (cr != null) {
                        WriteValue(cr);
                    }
                    cr = input;
                    continue;
                }
                if (@char == 0x0a) {
                    break;
                }
                if (cr != null) {
                    WriteValue(cr);
                    cr = null;
                }
                WriteValue(input);
            }
            // firstInput is null only when input ended right after "//". An empty comment is still
            // queued unless SkipComments filters it.
            return
                EnqueueToken(firstInput == null ? null : firstInput.Position, LexerTokenType.Comment)
                    .EnterState(States.Main);
        }

        private bool StateMultiLineComment() {
            LexerInput star = null;
            LexerInput start = null;
            var writeAccumulated = new Action(
                () =>
                    {
                        if (star != null) {
                            if (start == null) {
                                start = star;
                            }
                            WriteValue(star);
                            star = null;
                        }
                    });
            LexerInput input;
            while ((input = _reader.Read()) != null) {
                int @char = input.Char;
                if (@char == '*') {
                    writeAccumulated();
                    star = input;
                    continue;
                }
                if (@char == '/') {
                    if (star != null) {
                        EnqueueToken(start == null ? null : start.Position, LexerTokenType.Comment);
                        WriteValue(star);
                        WriteValue(input);
                        return EnqueueToken(star.Position, LexerTokenType.MultiLineCommentEnd)
                            .EnterState(States.Main);
                    }
                }
                writeAccumulated();
                if (start == null) {
                    start = input;
                }
                WriteValue(input);
            }
            // Input ended inside the comment: the text so far is queued, and no EnterState call is
            // made, so the next state stays whatever the context already holds.
            writeAccumulated();
            EnqueueToken(start == null ? null : start.Position, LexerTokenType.Comment);
            return true;
        }

        /// <summary>
        /// Accepts ASCII letters, digits, '_', '-' and '.', so "a.b" is one identifier. Whitespace
        /// ends the identifier and is consumed. A separator ends it and is pushed back. Any other
        /// character triggers a warning and is pushed back. lastChar keeps the character that
        /// stopped the loop.
        /// </summary>
        private bool StateIdentifier() {
            LexerInput firstInput = _reader.Read();
            LexerInput input = firstInput;
            int lastChar = -1;
            while (input != null) {
                lastChar = input.Char;
                if (IsWhitespace(lastChar)) {
                    break;
                }
                if (IsLetter(lastChar) || lastChar == '_' || lastChar == '-' || IsDigit(lastChar) || lastChar == '.') {
                    WriteValue(input);
                } else if (IsSeparator(lastChar)) {
                    _reader.Unread(input);
                    break;
                } else {
                    _reader.Unread(input);
                    Warning("Unexpected character in identifier. Missing white space?");
                    break;
                }
                input = _reader.Read();
            }
            if (_value.IsEqualTo("true")) {
                return EnqueueToken(firstInput.Position, LexerTokenType.True).EnterState(States.Main);
            }
            if (_value.IsEqualTo("false")) {
                return EnqueueToken(firstInput.Position, LexerTokenType.False).EnterState(States.Main);
            }
            // A '(' right after the name makes this a Function token, with the '(' left unread.
            // Names starting with "url" go to StateUri, which expects that '('.
            if (lastChar == '(') {
                if (_value.StartsWith("url")) {
                    return EnqueueToken(firstInput.Position, LexerTokenType.Function).EnterState(States.Url);
                }
                return EnqueueToken(firstInput.Position, LexerTokenType.Function).EnterState(States.Main);
            }
            var identifier = _value.ToString();
            // Plain identifiers whose text names an HtmlColors member (ignoring case) become Color
            // tokens.
            var tokenType = _htmlColors.ContainsKey(identifier) ? LexerTokenType.Color : LexerTokenType.Identifier;
            return EnqueueToken(firstInput.Position, tokenType)
                .EnterState(States.Main);
        }

        /// <summary>
        /// Entered from StateOperator for '!' followed by a letter. Writes the '!' and then word
        /// characters and '-'. Whitespace or a separator ends the word, and any other character
        /// fails. "!important" becomes an Important token; any other such word becomes a Variable.
        /// </summary>
        private bool StateVariable() {
            LexerInput firstInput = _reader.Read();
            WriteValue(firstInput);
            LexerInput input;
            while ((input = _reader.Read()) != null) {
                int @char = input.Char;
                if (IsWhitespace(@char)) {
                    _reader.Unread(input);
                    break;
                }
                // '-' also counts as a separator, so it is matched first here; the empty branch
                // lets it fall through to WriteValue.
                if (@char == '-') {
                } else if (IsSeparator(@char)) {
                    _reader.Unread(input);
                    break;
                } else if (!IsWord(@char)) {
                    _reader.Unread(input);
                    return false;
                }
                WriteValue(input);
            }
            if (_value.IsEqualTo("!important")) {
                return EnqueueToken(firstInput.Position, LexerTokenType.Important).EnterState(States.Main);
            }
            return EnqueueToken(firstInput.Position, LexerTokenType.Variable).EnterState(States.Main);
        }

        /// <summary>
        /// Builds a one- or two-character operator. The listed characters followed by '=' form
        /// pairs such as "~=", "|=", "^=", "$=", "*=" or "&gt;=", and the '=' is consumed. '!'
        /// followed by a letter is pushed back and handed to StateVariable.
        /// </summary>
        private bool StateOperator() {
            LexerInput input = _reader.Read();
            int @char = input.Char;
            LexerInput peekInput = _reader.Peek();
            if (peekInput != null) {
                int peekChar = peekInput.Char;
                switch (@char) {
                    case '<':
                    case '>':
                    case '!':
                    case '~':
                    case '|':
                    case '^':
                    case '*':
                    case '$':
                        if (peekChar == '=') {
                            WriteValue(input);
                            WriteValue(peekInput);
                            // The peeked '=' is already in the value; this Read just consumes it.
                            _reader.Read();
                        } else {
                            if (@char == '!' && IsLetter(peekChar)) {
                                _reader.Unread(input);
                                return EnterState(States.Variable);
                            }
                            WriteValue(input);
                        }
                        break;
                    default:
                        WriteValue(input, @char);
                        break;
                }
            } else {
                WriteValue(input, @char);
            }
            return EnqueueToken(input.Position, LexerTokenType.Operator).EnterState(States.Main);
        }

        /// <summary>
        /// Collects the unit that follows a number, starting from the letter or '%' that
        /// StateNumber pushed back. Whitespace or a separator ends the unit and is left for
        /// StateMain.
        /// </summary>
        private bool StateUnit() {
            LexerInput firstInput = _reader.Read();
            WriteValue(firstInput);
            LexerInput input;
            while ((input = _reader.Read()) != null) {
                int @char = input.Char;
                if (IsWhitespace(@char)) {
                    _reader.Unread(input);
                    break;
                }
                bool isFirstChar = (_value.Length == 0);
                if (IsSeparator(@char) && (@char != '%' || !isFirstChar)) {
                    _reader.Unread(input);
                    break;
                }
                // A non-letter after the unit's first character fails in strict mode. In lenient
                // mode it just ends the unit: "10px2" gives Unit "px", then Number "2".
                if (!isFirstChar && !IsLetter(@char)) {
                    if (!IsLenient) {
                        _reader.Unread(input);
                        return false;
                    }
                    _reader.Unread(input);
                    break;
                }
                if (isFirstChar && !IsDimensionStart(@char)) {
                    _reader.Unread(input);
                    return false;
                }
                WriteValue(input);
            }
            return EnqueueToken(firstInput.Position, LexerTokenType.Unit).EnterState(States.Main);
        }

        /// <summary>
        /// Runs right after a url Function token and queues three tokens in one step:
        /// OpenParenthesis, the argument, and CloseParenthesis. A quoted argument becomes a String
        /// including its quotes, with no escape handling. An unquoted one becomes a Uri running up
        /// to ')', so trailing spaces stay in it: "url( a.png )" gives Uri "a.png ". Add throws if
        /// '(' or ')' is not where expected.
        /// </summary>
        private bool StateUri() {
            SkipWhiteSpaces();
            EnqueueToken(Add('(').Position, LexerTokenType.OpenParenthesis);
            SkipWhiteSpaces();
            LexerTokenType firstType = LexerTokenType.String;
            LexerInput firstInput = Add();
            if (firstInput.Char == '\'') {
                AddWhile(c => c != '\'').Add('\'');
            } else if (firstInput.Char == '"') {
                AddWhile(c => c != '"').Add('"');
            } else {
                firstType = LexerTokenType.Uri;
                AddWhile(c => c != ')');
            }
            EnqueueToken(firstInput.Position, firstType);
            SkipWhiteSpaces();
            EnqueueToken(Add(')').Position, LexerTokenType.CloseParenthesis);
            return EnterState(States.Main);
        }

        /// <summary>
        /// The end falls back to the start when nothing was written. Example: Number "10" starting
        /// at column 5 ends at column 6.
        /// </summary>
        private CssLexer EnqueueToken(LexerPosition start, LexerTokenType type) {
            LexerPosition end = _lastInputInValue != null ? _lastInputInValue.Position : start;
            return EnqueueToken(start, end, type);
        }

        /// <summary>
        /// The buffer is cleared even when the token is filtered out, so each token starts with an
        /// empty value. Returns this so a call can chain into EnterState.
        /// </summary>
        private CssLexer EnqueueToken(LexerPosition start, LexerPosition end, LexerTokenType type) {
            string value = _value.ToString();
            var token = new CssLexerToken {Start = start, End = end, Value = value, Type = type};
            ClearValue();
            if (!Filter(token)) {
                _tokens.Enqueue(token);
            }
            return this;
        }

        private bool Filter(CssLexerToken token) {
            return SkipComments && token.IsComment;
        }

        /// <summary>
        /// Always returns true, so a handler can end with "return ...EnterState(...)" to report
        /// success.
        /// </summary>
        private bool EnterState(int state) {
            _context.NextState = state;
            return true;
        }

        /// <summary>
        /// Tests the next character without consuming it; false at end of input.
        /// </summary>
        private bool Is(Func<int, bool> predicate) {
            LexerInput input = _reader.Peek();
            return input != null && predicate(input.Char);
        }

        /// <summary>
        /// Consumes one character that must equal c; throws a CssException on end of input or any
        /// other character.
        /// </summary>
        [NotNull]
        private LexerInput Read(int c) {
            LexerInput input = _reader.Read();
            if (input == null) {
                throw new CssException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0}: Unexpected end of input, while expecting character'{1}'.",
                        this.GetLocationString(),
                        (char)c));
            }
            if (input.Char != c) {
                throw new CssException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0}: Unexpected character '{1}' while expecting character'{2}'.",
                        this.GetLocationString(),
                        (char)input.Char,
                        (char)c));
            }
            return input;
        }

        /// <summary>
        /// Consumes one character and throws a CssException at end of input instead of returning
        /// null.
        /// </summary>
        [NotNull]
        private LexerInput Read() {
            LexerInput input = _reader.Read();
            if (input == null) {
                throw new CssException(
                    string.Format(CultureInfo.InvariantCulture, "{0}: Unexpected end of input.", this.GetLocationString()));
            }
            return input;
        }

        /// <summary>
        /// Like Read(c), and also appends the character to the token value.
        /// </summary>
        [NotNull]
        private LexerInput Add(int c) {
            LexerInput input = Read(c);
            WriteValue(input);
            return input;
        }

        [NotNull]
        private LexerInput Add() {
            LexerInput input = Read();
            WriteValue(input);
            return input;
        }

        /// <summary>
        /// In strict mode it throws a CssException carrying the bare message. Otherwise it passes
        /// the location-prefixed text to WarningAction, if one is set.
        /// </summary>
        private void Warning(string format) {
            string text = string.Format(
                CultureInfo.InvariantCulture, "{0}: {1}", this.GetLocationString(), format);
            if (!IsLenient) {
                throw new CssException(format);
            }
            if (WarningAction != null) {
                WarningAction(text);
            }
        }

        private CssLexer WriteValue(LexerInput input, int @char = -1) {
            _value.Append((char)(@char < 0 ? (ushort)input.Char : (ushort)@char));
            _lastInputInValue = input;
            return this;
        }

        /// <summary>
        /// Also forgets the last input, so the next token's end falls back to its start until
        /// something is written.
        /// </summary>
        private void ClearValue() {
            _value.Length = 0;
            _lastInputInValue = null;
        }

        private void SkipWhiteSpaces() {
            SkipWhile(IsWhitespace);
        }

        /// <summary>
        /// Consumes matching characters without adding them to the value.
        /// </summary>
        private void SkipWhile(Func<int, bool> predicate) {
            while (Is(predicate)) {
                _reader.Read();
            }
        }

        /// <summary>
        /// Appends characters while the predicate holds; the first non-matching character is pushed
        /// back. Stops silently at end of input.
        /// </summary>
        private CssLexer AddWhile(Func<int, bool> predicate) {
            LexerInput input;
            // ReSharper disable AssignNullToNotNullAttribute
            while ((input = _reader.Read()) != null) {
                if (!predicate(input.Char)) {
                    _reader.Unread(input);
                    break;
                }
                WriteValue(input);
            }
            // ReSharper enable AssignNullToNotNullAttribute
            return this;
        }

        /// <summary>
        /// Called after a '.' is written; at least one digit must follow, or the character is
        /// pushed back and false returned. A later uppercase 'E' continues with the exponent.
        /// </summary>
        private bool AddNumberDecimalDigits() {
            LexerInput input = _reader.Read();
            if (input == null) {
                return false;
            }
            int @char = input.Char;
            if (@char < '0' || @char > '9') {
                _reader.Unread(input);
                return false;
            }
            WriteValue(input);
            while ((input = _reader.Read()) != null) {
                @char = input.Char;
                if (@char >= '0' && @char <= '9') {
                    WriteValue(input);
                    continue;
                }
                if (@char == 'E') {
                    return AddNumberExponent();
                }
                _reader.Unread(input);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Requires a sign or a digit first, then takes any number of further digits; the first
        /// non-digit is pushed back.
        /// </summary>
        private bool AddNumberExponent() {
            LexerInput input = _reader.Read();
            if (input == null) {
                return false;
            }
            int @char = input.Char;
            if (@char == '+' || @char == '-') {
                WriteValue(input);
            } else if (@char >= '0' && @char <= '9') {
                WriteValue(input);
            } else {
                _reader.Unread(input);
                return false;
            }
            while ((input = _reader.Read()) != null) {
                @char = input.Char;
                if (@char >= '0' && @char <= '9') {
                    WriteValue(input);
                } else {
                    _reader.Unread(input);
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Called after a backslash. A hex digit starts a Unicode escape. Quote, slash, backslash,
        /// 'n', 'r' and 't' are kept as the literal character, not translated. Anything else is
        /// pushed back and fails the string.
        /// </summary>
        private bool AddEscapeSequence() {
            LexerInput input = _reader.Read();
            if (input == null) {
                return false;
            }
            int @char = input.Char;
            if (@char >= '0' && @char <= '9' || @char >= 'a' && @char <= 'f' || @char >= 'A' && @char <= 'F') {
                _reader.Unread(input);
                return AddUnicodeEscapeSequence();
            }
            switch (@char) {
                case '"':
                case '\'':
                case '/':
                case '\\':
                case 'n':
                case 'r':
                case 't':
                    WriteValue(input, @char);
                    return true;
                default:
                    _reader.Unread(input);
                    return false;
            }
        }

        /// <summary>
        /// Takes at most six hex digits. It stops early at whitespace or a non-hex character, which
        /// is pushed back and so stays part of the string. For "\41 x" it takes "41" and leaves the
        /// space. Succeeds if at least one digit was written.
        /// </summary>
        private bool AddUnicodeEscapeSequence() {
            int start = _value.Length;
            LexerInput input;
            do {
                input = _reader.Read();
                if (input == null) {
                    break;
                }
                int @char = input.Char;
                if (@char == ' ' || @char == 0x0d || @char == 0x0a || @char == '\t' || @char == '\f') {
                    _reader.Unread(input);
                    break;
                }
                if ((@char < '0' || @char > '9') && (@char < 'A' || @char > 'F') && (@char < 'a' || @char > 'f')) {
                    _reader.Unread(input);
                    break;
                }
                WriteValue(input);
            } while (_value.Length - start < 6);
            return (_value.Length - start) > 0;
        }

        /// <summary>
        /// Characters that StateMain hands to StateOperator, except '-' and '/', which it checks
        /// first.
        /// </summary>
        private static bool IsOperatorStart(int c) {
            // ReSharper disable RedundantIfElseBlock
            return
                c == '+' ||
                c == '-' ||
                c == '*' ||
                c == '/' ||
                c == '%' ||
                c == '=' ||
                c == '>' ||
                c == '<' ||
                c == '!' ||
                c == '~' ||
                c == '|' ||
                c == '$' ||
                c == '^';
            // ReSharper restore RedundantIfElseBlock
        }

        /// <summary>
        /// Characters that end numbers, identifiers, variables and units without being part of
        /// them. '.', '#', '&amp;', '@' and quotes are not separators.
        /// </summary>
        private static bool IsSeparator(int c) {
            // ReSharper restore RedundantIfElseBlock
            return
                IsOperatorStart(c) ||
                c == ',' ||
                c == '{' ||
                c == '[' ||
                c == ']' ||
                c == '}' ||
                c == ';' ||
                c == ':' ||
                c == '(' ||
                c == ')';
            // ReSharper restore RedundantIfElseBlock
        }

        /// <summary>
        /// A unit begins with an ASCII letter or '%', e.g. "px" or "%".
        /// </summary>
        private static bool IsDimensionStart(int c) {
            return IsLetter(c) || c == '%';
        }

        private static bool IsLetter(int c) {
            // ReSharper disable RedundantIfElseBlock
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
            // ReSharper restore RedundantIfElseBlock
        }

        private static bool IsDigit(int c) {
            return c >= '0' && c <= '9';
        }

        private static bool IsWord(int c) {
            // ReSharper disable RedundantIfElseBlock
            return IsLetter(c) || IsDigit(c) || c == '_';
        }

        /// <summary>
        /// ASCII letters and '_' only; digits and '-' may follow but cannot start an identifier
        /// here.
        /// </summary>
        private static bool IsIdentifierStart(int c) {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_';
        }

        /// <summary>
        /// Space plus character codes 9 to 13: tab, LF, vertical tab, form feed and CR.
        /// </summary>
        private static bool IsWhitespace(int c) {
            return c == ' ' || (c >= 9 && c <= 13);
        }
    }
}
