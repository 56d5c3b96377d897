/*
 * Parses CSS text, extended with variables, mixins and nested rules, into a StyleSheet object
 * model by recursive descent over the tokens of a CssLexer. ReadStyleSheet hands each top-level
 * token to the at-rule, variable, mixin or ordinary rule readers. Rules read their selectors and
 * then a braced body through ReadRuleBody and ReadRuleDeclarations, which recurse into nested
 * child rules and into declaration values, expressions and function arguments. The readers
 * communicate through the lexer's current token: a reader starts on the first token of its
 * construct and returns with the lexer on the token that follows it. Recoverable problems go
 * through Warning, which throws CssException unless the lexer is lenient and otherwise hands the
 * message to WarningAction.
 */
#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using update.Lib.Web.Css.Model;
using NotNullAttribute = update.Lib.Contracts.Annotations.NotNullAttribute;
#pragma warning disable CA1502 // Avoid excessive complexity
#pragma warning disable CA1506 // Avoid excessive class coupling

namespace update.Lib.Web.Css {

    public class CssParser {

        public CssParser() {
            ResolveImports = true;
        }

        public bool ResolveImports { get; set; }

        /// <summary>
        /// Receives each formatted warning, but only when the lexer is lenient; a strict lexer
        /// turns the same warning into a CssException. The two overloads that build their own lexer
        /// pass this callback on to that lexer as well.
        /// </summary>
        public Action<string> WarningAction { get; set; }

        public StyleSheet ReadStyleSheet(TextReader reader) {
            // Wraps the reader in a lexer set to skip comments and parses the whole reader into
            // one sheet.
            return ReadStyleSheet(new CssLexer(reader) { WarningAction = WarningAction, SkipComments = true });
        }

        [NotNull]
        public StyleSheet ReadStyleSheet(string? fileName) {
            // The stream is disposed when this method returns, which is only after
            // ReadStyleSheet(lexer) has read every token, so parsing finishes before the file is
            // closed. A missing file fails here with the FileStream exception before any parsing.
            using var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            // The file name is handed to the lexer as its Uri, with the same warning callback and
            // comment skipping as the TextReader overload.
            var lexer = new CssLexer(new StreamReader(stream)) { Uri = fileName, WarningAction = WarningAction, SkipComments = true };
            return ReadStyleSheet(lexer);
        }

        [NotNull]
        public StyleSheet ReadStyleSheet(CssLexer lexer) {
            // A fresh lexer has no current token yet, so it is advanced once; a lexer that already
            // sits on a token is parsed from that point.
            if(lexer.Token == null)
                lexer.NextToken();
            // Rules, Variables and MixIns are created only when the first item of that kind
            // appears, so a sheet without variables keeps Variables null rather than empty; an
            // empty input returns a sheet with all three null.
            var sheet = new StyleSheet();
            while(lexer.Token != null) {
                var token = lexer.Token;
                // Each branch hands the current token to a reader that consumes the whole
                // construct and leaves the lexer on the next top-level token, so the loop does not
                // advance the lexer itself except for stray semicolons.
                if(token.Type == LexerTokenType.AtRuleStart) {
                    if(sheet.Rules == null)
                        sheet.Rules = new List<Rule>();
                    sheet.Rules.Add(ReadAtRule(lexer));
                    continue;
                }
                if(token.Type == LexerTokenType.Variable) {
                    if(sheet.Variables == null)
                        sheet.Variables = new List<VariableRule>();
                    sheet.Variables.Add(ReadVariableRule(lexer));
                    continue;
                }
                if(token.Type == LexerTokenType.Operator) {
                    // '=' opens a mixin definition such as '=name($a) { ... }', and '*' is the
                    // universal selector starting an ordinary rule; any other operator at top
                    // level cannot start anything and is fatal.
                    if(token.Value == "=") {
                        if(sheet.MixIns == null)
                            sheet.MixIns = new List<MixInRule>();
                        sheet.MixIns.Add(ReadMixInRule(lexer));
                    } else if(token.Value == "*") {
                        if(sheet.Rules == null)
                            sheet.Rules = new List<Rule>();
                        sheet.Rules.Add(ReadRule(lexer));
                    }
                    else {
                        throw new CssException(string.Format(CultureInfo.InvariantCulture, "{0}: Unexpected operator.", lexer.GetLocationString()));
                    }
                    continue;
                }
                // Identifiers (tags), '.', '#' and ':' all begin a selector, so these four
                // branches differ only in the token that triggered them; each reads a full rule
                // with its selector list and braced body.
                if(token.Type == LexerTokenType.Identifier) {
                    if(sheet.Rules == null)
                        sheet.Rules = new List<Rule>();
                    sheet.Rules.Add(ReadRule(lexer));
                    continue;
                }
                if(token.Type == LexerTokenType.Dot) {
                    if(sheet.Rules == null)
                        sheet.Rules = new List<Rule>();
                    sheet.Rules.Add(ReadRule(lexer));
                    continue;
                }
                if(token.Type == LexerTokenType.Hash) {
                    if(sheet.Rules == null)
                        sheet.Rules = new List<Rule>();
                    sheet.Rules.Add(ReadRule(lexer));
                    continue;
                }
                if(token.Type == LexerTokenType.Colon) {
                    if(sheet.Rules == null)
                        sheet.Rules = new List<Rule>();
                    sheet.Rules.Add(ReadRule(lexer));
                    continue;
                }
                // A stray ';' between rules, as in 'a{}; b{}', is skipped with a warning, which
                // still throws unless the lexer is lenient.
                if(token.Type == LexerTokenType.Semicolon) {
                    Warning(lexer, "Ignoring superfluous semi colon.");
                    lexer.NextToken();
                    continue;
                }
                // Anything else at top level, such as an unmatched '}', ends parsing with the
                // token's location in the message.
                throw new CssException(string.Format(CultureInfo.InvariantCulture, "{0}: Unexpected token {1}.", lexer.GetLocationString(), token));
            }
            return sheet;
        }

        /// <summary>
        /// Starts on the '@' token; afterwards the rule name identifier is current, which is where
        /// the import, media and keyframes readers expect to begin.
        /// </summary>
        public AtRule ReadAtRule(CssLexer lexer) {
            lexer.Assert(LexerTokenType.AtRuleStart);
            string? name = lexer.Expect(LexerTokenType.Identifier).Value;
            switch(name) {
                case "import":
                    return ReadImportRule(lexer);
                case "media":
                    return ReadMediaRule(lexer);
                // 'charset' leaves the switch without returning, so it goes on to the keyframes
                // test and then to the generic path below, like any unrecognised name.
                case "charset":
                    break;
            }
            // Matching on the suffix accepts prefixed forms such as '-webkit-keyframes' as well as
            // 'keyframes'; the comparison uses the current culture.
            if(name.EndsWith("keyframes", StringComparison.CurrentCulture)) {
                return ReadKeyFramesRule(lexer);
            }
            // Generic at-rule: after moving past the name, ReadRuleBody requires '{' as the very
            // next token, so the rule keeps only its name and a body of declarations and nested
            // rules.
            lexer.NextToken();
            var atRule = new AtRule { Name = name };
            ReadRuleBody(lexer, atRule);
            return atRule;
        }

        /// <summary>
        /// Parses a bare declaration list, such as the contents of an HTML style attribute, with no
        /// surrounding braces. It is an iterator, so nothing is read from the lexer until the
        /// result is enumerated, and enumerating twice parses again from wherever the lexer then
        /// stands. Nested rules in the list go into the rule's children and are not returned; only
        /// declarations are yielded.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ReadStyleAttribute(CssLexer lexer) {
            if(lexer.Token == null)
                lexer.NextToken();
            var rule = new Rule();
            ReadRuleDeclarations(lexer, rule);
            if(rule.Declarations == null)
                yield break;
            foreach(var declaration in rule.Declarations) {
                // Both halves are rendered back to CSS text with ToCss, so the caller gets strings
                // rather than the value model.
                yield return new(declaration.Identifier!.ToCss(), declaration.Values!.ToCss());
            }
        }

        public ImportRule ReadImportRule(CssLexer lexer) {
            lexer.Assert(LexerTokenType.Identifier, "import");
            lexer.Expect(LexerTokenType.Function, "url");
            lexer.Expect(LexerTokenType.OpenParenthesis);
            var import = new ImportRule {
                Name = "import",
                Url = new UriIdentifier { Value = CssConverter.Unquote(lexer.Expect(LexerTokenType.Uri, LexerTokenType.String).Value!) }
            };
            lexer.Expect(LexerTokenType.CloseParenthesis);
            lexer.NextToken();
            // Each media name must be followed by ',' or ';': the Expect moves onto that
            // separator, ';' ends the list, and ',' is stepped over to reach the next name.
            while(lexer.Token != null && lexer.Token.Type == LexerTokenType.Identifier) {
                if(import.MediaTypes == null)
                    import.MediaTypes = new List<string?>();
                import.MediaTypes.Add(lexer.Token.Value);
                lexer.Expect(LexerTokenType.Comma, LexerTokenType.Semicolon);
                if(lexer.Is(LexerTokenType.Semicolon))
                    break;
                lexer.NextToken();
            }
            // Without media types the token after ')' is checked here directly; anything other
            // than ';' only warns, and the lexer is left on that token for the top-level loop.
            if(lexer.Is(LexerTokenType.Semicolon))
                lexer.NextToken();
            else
                Warning(lexer, "Missing ';' in import rule.");
            return import;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "All Read...(...) methods should be similar. Not some static others not!")]
        public MediaRule ReadMediaRule(CssLexer lexer) {
            // MediaTypes is always created, so '@media { ... }' yields an empty list rather than
            // null.
            var media = new MediaRule { MediaTypes = new List<string?>() };
            lexer.Assert(LexerTokenType.Identifier, "media");
            CssLexerToken? token;
            // Starting on 'media', each pass steps to the next token, records it if it is an
            // identifier and then expects ',' or '{' after it. For '@media screen, print {' this
            // records screen, skips the comma, records print and stops with '{' current.
            while((token = lexer.NextToken()) != null) {
                if(token.Type == LexerTokenType.Identifier)
                    media.MediaTypes.Add(token.Value);
                token = lexer.Expect(LexerTokenType.Comma, LexerTokenType.RuleStart);
                if(token.Type == LexerTokenType.Comma)
                    continue;
                if(token.Type == LexerTokenType.RuleStart)
                    break;
            }
            lexer.Consume(LexerTokenType.RuleStart);
            // Each iteration requires a token that can start a selector and reads one complete
            // rule; the loop ends on the closing '}', which is then consumed.
            while(lexer.Token != null && lexer.Token.Type != LexerTokenType.RuleEnd) {
                lexer.AssertSelectorStart();
                if(media.Rules == null)
                    media.Rules = new List<Rule>();
                media.Rules.Add(ReadRule(lexer));
            }
            lexer.Consume(LexerTokenType.RuleEnd);
            return media;
        }

        /// <summary>
        /// Starts on the at-keyword identifier, whose text (such as 'keyframes' or a prefixed form)
        /// becomes Name, and reads the animation name that follows as either a string or a bare
        /// identifier; a string here is not passed through CssConverter.Unquote as other strings
        /// are.
        /// </summary>
        public KeyFramesRule ReadKeyFramesRule(CssLexer lexer) {
            string name = lexer.Assert(LexerTokenType.Identifier).Value!;
            string animationName = lexer.Expect(LexerTokenType.String, LexerTokenType.Identifier).Value!;
            var keyFrames = new KeyFramesRule { Name = name, AnimationName = animationName, KeyFrames = new List<KeyFrameRule>() };
            lexer.Expect(LexerTokenType.RuleStart);
            lexer.NextToken();
            // Frames are read until the closing '}'; an empty block gives an empty KeyFrames list,
            // never null.
            while(lexer.Token != null && lexer.Token.Type != LexerTokenType.RuleEnd)
                keyFrames.KeyFrames.Add(ReadKeyFrameRule(lexer));
            lexer.Consume(LexerTokenType.RuleEnd);
            return keyFrames;
        }

        /// <summary>
        /// One frame is a selector list followed by a braced body of declarations.
        /// </summary>
        KeyFrameRule ReadKeyFrameRule(CssLexer lexer) {
            IList<KeyFrameSelector> selectors = ReadKeyFrameSelectors(lexer);
            var keyFrame = new KeyFrameRule { Selectors = selectors };
            ReadRuleBody(lexer, keyFrame);
            return keyFrame;
        }

        /// <summary>
        /// Reads selectors like 'from', 'to' or '50%' separated by commas and stops on the first
        /// token after the last one, normally the frame's '{'. For '0%, 100% {' the number 0
        /// becomes '0%' after its '%' unit is required, the comma lets the loop step to 100, which
        /// becomes '100%', and the '{' that follows ends the loop. A number whose unit is not '%'
        /// throws from the Expect.
        /// </summary>
        static IList<KeyFrameSelector> ReadKeyFrameSelectors(CssLexer lexer) {
            var selectors = new List<KeyFrameSelector>();
            for(CssLexerToken token = lexer.Token!; token != null; token = lexer.NextToken()!) {
                switch(token.Type) {
                    case LexerTokenType.Identifier:
                        selectors.Add(new KeyFrameSelector { Identifier = token.Value });
                        token = lexer.NextToken()!;
                        break;
                    case LexerTokenType.Number:
                        selectors.Add(new KeyFrameSelector { Identifier = token.Value + "%" });
                        lexer.Expect(LexerTokenType.Unit, "%");
                        token = lexer.NextToken()!;
                        break;
                    // A token that is neither a name nor a number is left unread; unless it is a
                    // comma the loop ends, so an unexpected first token gives an empty selector
                    // list and the body reader deals with that token.
                    default:
                        break;
                }
                if(token.Type != LexerTokenType.Comma)
                    break;
            }
            return selectors;
        }

        /// <summary>
        /// Reads a mixin definition '=name { ... }' or '=name($a, $b) { ... }', starting on '='.
        /// The name may arrive as an identifier or as a function token; the parameter list is
        /// optional and the body is an ordinary rule body, so a mixin can hold declarations and
        /// nested rules.
        /// </summary>
        public MixInRule ReadMixInRule(CssLexer lexer) {
            lexer.Assert(LexerTokenType.Operator, "=");
            var mixIn = new MixInRule {
                Name = lexer.Expect(LexerTokenType.Identifier, LexerTokenType.Function).Value!
            };
            lexer.NextToken();
            if(lexer.Is(LexerTokenType.OpenParenthesis))
                mixIn.Arguments = ReadMixInArguments(lexer);
            ReadRuleBody(lexer, mixIn);
            return mixIn;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "All Read...(...) methods should be similar. Not some static others not!")]
        public IList<VariableIdentifier> ReadMixInArguments(CssLexer lexer) {
            var mixInArguments = new List<VariableIdentifier>();
            lexer.Assert(LexerTokenType.OpenParenthesis);
            while(!lexer.Is(LexerTokenType.CloseParenthesis)) {
                mixInArguments.Add(new VariableIdentifier { Value = lexer.Expect(LexerTokenType.Variable).Value! });
                lexer.Expect(LexerTokenType.Comma, LexerTokenType.CloseParenthesis);
            }
            lexer.Consume(LexerTokenType.CloseParenthesis);
            return mixInArguments;
        }

        /// <summary>
        /// Reads '$name = expression;' starting on the variable token. The value is a full
        /// expression, so '$w = $a + $b;' stores an ExpressionIdentifier. A missing ';' only warns
        /// in lenient mode and leaves the following token in place for the caller.
        /// </summary>
        public VariableRule ReadVariableRule(CssLexer lexer) {
            string name = lexer.Assert(LexerTokenType.Variable).Value!;
            lexer.Expect(LexerTokenType.Operator, "=");
            lexer.NextToken();
            Identifier value = ReadExpression(lexer)!;
            if(lexer.Is(LexerTokenType.Semicolon))
                lexer.NextToken();
            else
                Warning(lexer, "Missing semicolon in variable declaration.");

            return new VariableRule {
                Name = name,
                Value = value
            };
        }

        /// <summary>
        /// Reads one operand (a parenthesised sub-expression, a function call or a constant) and,
        /// if an operator follows, recurses for the right side. Operators therefore group to the
        /// right with no precedence: '$a + $b * $c' becomes $a + ($b * $c) and '$a / $b / $c'
        /// becomes $a / ($b / $c). Returns with the lexer on the first token that is not part of
        /// the expression.
        /// </summary>
        public Identifier? ReadExpression(CssLexer lexer) {
            Identifier left = lexer.Is(LexerTokenType.OpenParenthesis)
                ? DoInOpenCloseParenthesis()
                : lexer.Is(LexerTokenType.Function)
                    ? ReadFunctionIdentifier(lexer)
                    : ReadConstantValue(lexer);
            if(!lexer.Is(LexerTokenType.Operator))
                return left;
            if(lexer.Token == null)
                return null;
            string op = lexer.Token.Value!;
            lexer.NextToken();
            Identifier right = ReadExpression(lexer)!;

            return new ExpressionIdentifier {
                LeftValue = left,
                Operator = op,
                RightValue = right
            };
            // Steps past '(', reads the inner expression and requires the matching ')', so '($a +
            // $b) * 2' keeps the sum as the left operand.
            Identifier DoInOpenCloseParenthesis() {
                lexer.NextToken();
                var left = ReadExpression(lexer)!;
                lexer.Consume(LexerTokenType.CloseParenthesis);
                return left;
            }
        }

        /// <summary>
        /// ReadSelectors stops on the '{' that ReadRuleBody then consumes.
        /// </summary>
        public Rule ReadRule(CssLexer lexer) {
            var rule = new Rule { Selectors = ReadSelectors(lexer) };
            ReadRuleBody(lexer, rule);
            return rule;
        }

        /// <summary>
        /// Reads 'name: values;' starting on the property identifier; the value reader also
        /// consumes the ';'. ReadRuleDeclarations parses declarations with its own inline code,
        /// which additionally accepts '=' in place of ':'.
        /// </summary>
        public Declaration ReadDeclaration(CssLexer lexer) {
            string name = lexer.Assert(LexerTokenType.Identifier).Value!;
            lexer.Expect(LexerTokenType.Colon);
            lexer.NextToken();
            return new Declaration {
                Identifier = new Identifier { Value = name },
                Values = ReadDeclarationValues(lexer)
            };
        }

        /// <summary>
        /// Collects value items up to ';', each case leaving the lexer on the next item. For
        /// 'margin: .5em auto, 0 !important;' this yields a number 0.5 with unit em, an Identifier
        /// auto, a ',' separator, a number 0 and an ImportantIdentifier. The terminating ';' is
        /// consumed; a '}' or end of input instead only warns.
        /// </summary>
        public IdentifierCollection ReadDeclarationValues(CssLexer lexer) {
            var values = new IdentifierCollection();
            CssLexerToken? token;
            while((token = lexer.Token) != null) {
                if(token.Type == LexerTokenType.Semicolon)
                    break;
                switch(token.Type) {
                    case LexerTokenType.Number:
                    case LexerTokenType.Dot:
                        values.Add(ReadNumberIdentifier(lexer));
                        break;
                    case LexerTokenType.Color:
                    case LexerTokenType.Hash:
                        values.Add(ReadColorIdentifier(lexer));
                        break;
                    case LexerTokenType.Identifier:
                        values.Add(new Identifier { Value = token.Value });
                        lexer.NextToken();
                        break;
                    // A function token is followed by '('; the Expect moves onto it so
                    // ReadFunctionArguments can start there and consume through the matching ')'.
                    case LexerTokenType.Function:
                        string? func = token.Value;
                        lexer.Expect(LexerTokenType.OpenParenthesis);
                        values.Add(new FunctionIdentifier {
                            Value = func, Arguments = ReadFunctionArguments(lexer)
                        });
                        break;
                    case LexerTokenType.String:
                        values.Add(new StringIdentifier { Value = CssConverter.Unquote(token.Value!) });
                        lexer.NextToken();
                        break;
                    case LexerTokenType.Variable:
                        values.Add(new VariableIdentifier { Value = token.Value! });
                        lexer.NextToken();
                        break;
                    case LexerTokenType.Comma:
                        values.Add(new SeparatorIdentifier { Value = "," });
                        lexer.NextToken();
                        break;
                    case LexerTokenType.Important:
                        values.Add(new ImportantIdentifier { Value = token.Value! });
                        lexer.NextToken();
                        break;
                    // A parenthesised value is read as an expression; only a real operator
                    // expression is marked to keep its parentheses, so '(2)' is stored as the
                    // plain number 2.
                    case LexerTokenType.OpenParenthesis:
                        var expression = ReadExpression(lexer)!;
                        if(expression is ExpressionIdentifier)
                            ((ExpressionIdentifier)expression).EncloseInParenthesis = true;
                        values.Add(expression);
                        break;
                    // A '}' right after a value means the ';' was left out before the end of the
                    // block; the '}' is not consumed so the enclosing body reader can close the
                    // rule.
                    case LexerTokenType.RuleEnd:
                        Warning(lexer, "Missing semicolon in declaration value.");
                        return values;
                    default:
                        throw new CssException(string.Format(CultureInfo.InvariantCulture, "{0}: Invalid declaration. Unexpected token '{1}'.", lexer.GetLocationString(), token));
                }
            }
            // Reached only when the lexer ran out of tokens or stopped on ';'; the null check
            // tells the two apart.
            if(lexer.Token == null) // no ';'
                Warning(lexer, "Missing ';' after declaration value."); // could also be missing '}'
            else
                lexer.Consume(LexerTokenType.Semicolon);
            return values;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "All Read...(...) methods should be similar. Not some static others not!")]
        public ColorIdentifier ReadColorIdentifier(CssLexer lexer) {
            CssLexerToken token = lexer.Assert(LexerTokenType.Hash, LexerTokenType.Color);
            ColorIdentifier color;
            if(token.Type == LexerTokenType.Hash) {
                color = new ColorIdentifier { Value = "#" + lexer.Expect(LexerTokenType.Identifier, LexerTokenType.Number).Value };
            } else {
                color = new ColorIdentifier { Value = token.Value };
            }
            lexer.NextToken();
            return color;
        }

        /// <summary>
        /// Reads a number with an optional leading '.' and an optional unit token: '.' then 5 then
        /// 'em' gives Value '0.5' and Unit 'em', while a plain 12 gives Unit null.
        /// </summary>
        public NumberIdentifier ReadNumberIdentifier(CssLexer lexer) {
            bool hasDot = lexer.Is(LexerTokenType.Dot);
            if(hasDot)
                lexer.NextToken();
            string value = lexer.Assert(LexerTokenType.Number).Value!;
            if(hasDot)
                value = "0." + value;
            CssLexerToken? unitToken = lexer.NextToken();
            string? unit = null;
            if(unitToken != null && unitToken.Type == LexerTokenType.Unit) {
                unit = unitToken.Value;
                lexer.NextToken();
                // An unknown unit is still kept; the warning fires after the lexer has moved past
                // the unit, and it throws unless the lexer is lenient.
                if(!CssUnits.Names.Contains(unit))
                    Warning(lexer, $"Unknown unit '{unit}'.");
            }
            return new NumberIdentifier {
                Value = value, Unit = unit
            };
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "All Read...(...) methods should be similar. Not some static others not!")]
        public NumberIdentifier ReadDimensionIdentifier(CssLexer lexer) {
            string value = lexer.Assert(LexerTokenType.Number).Value!;
            lexer.NextToken();
            int i = value.Length - 1;
            int unitLength = 0;
            while(i >= 0) {
                char c = value[i];
                if((c >= 'a' && c <= 'z') || c == '%') {
                    unitLength++;
                    i--;
                } else {
                    break;
                }
            }
            i++;
            string? unit = unitLength <= 0 ? null : value.Substring(i);
            value = unitLength <= 0 ? value : value.Substring(0, i);
            return new NumberIdentifier { Value = value, Unit = unit };
        }

        /// <summary>
        /// Reads a mixin use '=name;' or '=name(args);' inside a rule body, starting on '='. Unlike
        /// a mixin definition, the arguments are general function arguments, so values and
        /// expressions are allowed, and the closing ';' is consumed as required rather than warned
        /// about.
        /// </summary>
        public MixInDeclaration ReadMixInDeclaration(CssLexer lexer) {
            lexer.Assert(LexerTokenType.Operator, "=");
            var mixIn = new MixInDeclaration {
                Identifier = new Identifier(lexer.Expect(LexerTokenType.Identifier, LexerTokenType.Function).Value!)
            };
            lexer.NextToken();
            if(lexer.Is(LexerTokenType.OpenParenthesis))
                mixIn.Values = ReadFunctionArguments(lexer);
            lexer.Consume(LexerTokenType.Semicolon);
            return mixIn;
        }

        /// <summary>
        /// Starts on the function token; after the Expect the '(' is current, which is where
        /// ReadFunctionArguments must begin.
        /// </summary>
        public FunctionIdentifier ReadFunctionIdentifier(CssLexer lexer) {
            var function = new FunctionIdentifier {
                Value = lexer.Assert(LexerTokenType.Function).Value
            };
            lexer.Expect(LexerTokenType.OpenParenthesis);
            function.Arguments = ReadFunctionArguments(lexer);
            return function;
        }

        /// <summary>
        /// Reads comma-separated arguments up to the matching ')', starting on '('. Items between
        /// two commas form one group: a group of several items is stored as an IdentifierList and a
        /// single item is stored directly, so 'f(10px 20px, $a)' gives a list of 10px and 20px
        /// followed by $a. Nested function calls recurse and consume their own ')'.
        /// </summary>
        public IdentifierCollection ReadFunctionArguments(CssLexer lexer) {
            var args = new IdentifierCollection();
            lexer.Assert(LexerTokenType.OpenParenthesis);
            lexer.NextToken();

            while(lexer.Token != null && lexer.Token.Type != LexerTokenType.CloseParenthesis) {
                var argumentGroup = new IdentifierList();
                while(lexer.Token != null) {
                    var token = lexer.Token;
                    if(token.Type == LexerTokenType.CloseParenthesis)
                        break;
                    Identifier value;
                    if(token.Type == LexerTokenType.Function) {
                        var func = token.Value;
                        lexer.Expect(LexerTokenType.OpenParenthesis);
                        value = new FunctionIdentifier {
                            Value = func,
                            Arguments = ReadFunctionArguments(lexer)
                        };
                    } else {
                        // Only these token kinds may begin a non-function argument; anything else,
                        // such as a '(' or '}', is fatal.
                        lexer.Assert(
                            LexerTokenType.Identifier, LexerTokenType.String, LexerTokenType.Number, LexerTokenType.Operator,
                            LexerTokenType.Hash, LexerTokenType.Variable, LexerTokenType.Uri, LexerTokenType.Color
                        );
                        value = ReadExpression(lexer)!;
                    }
                    argumentGroup.Items.Add(value);
                    token = lexer.Token;
                    if(token != null && token.Type == LexerTokenType.Comma) {
                        lexer.NextToken();
                        break;
                    }
                }
                // After a trailing comma, as in 'f(a,)', the outer loop stops on ')', so only a is
                // added.
                if(argumentGroup.Items.Count > 1)
                    args.Add(argumentGroup);
                else if(argumentGroup.Items.Count == 1)
                    args.Add(argumentGroup.Items[0]);
            }
            lexer.Consume(LexerTokenType.CloseParenthesis);
            return args;
        }

        /// <summary>
        /// Reads one argument from its first token: numbers with units, unquoted strings, '#'
        /// colors, variables, and identifiers, which become a function call when '(' follows
        /// directly. Other tokens, or the end of input, throw.
        /// </summary>
        public Identifier ReadFunctionArgument(CssLexer lexer) {
            Identifier argument;
            CssLexerToken? token = lexer.Token;
            if(token == null)
                throw new CssException(string.Format(CultureInfo.InvariantCulture, "{0}: Invalid function argument. Unexpected end of input.", lexer.GetLocationString()));
            switch(token.Type) {
                case LexerTokenType.Number:
                    argument = ReadNumberIdentifier(lexer);
                    break;
                case LexerTokenType.String:
                    argument = new StringIdentifier { Value = CssConverter.Unquote(token.Value!) };
                    lexer.NextToken();
                    break;
                case LexerTokenType.Hash:
                    argument = ReadColorIdentifier(lexer);
                    break;
                case LexerTokenType.Identifier:
                    string value = token.Value!;
                    lexer.NextToken();
                    argument = lexer.Is(LexerTokenType.OpenParenthesis)
                        ? new FunctionIdentifier { Value = value, Arguments = ReadFunctionArguments(lexer) }
                        : new Identifier { Value = value };
                    break;
                case LexerTokenType.Variable:
                    argument = new VariableIdentifier { Value = token.Value! };
                    lexer.NextToken();
                    break;
                default:
                    throw new CssException(string.Format(CultureInfo.InvariantCulture, "{0}: Invalid function argument. Unexpected token '{1}'.", lexer.GetLocationString(), token));
            }
            return argument;
        }

        /// <summary>
        /// Reads a single operand for ReadExpression. Besides the argument kinds it accepts whole
        /// Color tokens and Uri tokens, whose text is kept without unquoting; an identifier
        /// followed by '(' is read as a call with its arguments.
        /// </summary>
        public Identifier ReadConstantValue(CssLexer lexer) {
            Identifier identifier;
            CssLexerToken? token = lexer.Token;
            if(token == null)
                throw new CssException(string.Format(CultureInfo.InvariantCulture, "{0}: Invalid variable value. Unexpected end of input.", lexer.GetLocationString()));
            switch(token.Type) {
                case LexerTokenType.Number:
                    identifier = ReadNumberIdentifier(lexer);
                    break;
                case LexerTokenType.String:
                    identifier = new StringIdentifier { Value = CssConverter.Unquote(token.Value!) };
                    lexer.NextToken();
                    break;
                case LexerTokenType.Color:
                case LexerTokenType.Hash:
                    identifier = ReadColorIdentifier(lexer);
                    break;
                case LexerTokenType.Identifier:
                    string value = token.Value!;
                    lexer.NextToken();
                    identifier = lexer.Is(LexerTokenType.OpenParenthesis)
                        ? new FunctionIdentifier { Value = value, Arguments = ReadFunctionArguments(lexer) }
                        : new Identifier { Value = value };
                    break;
                case LexerTokenType.Variable:
                    identifier = new VariableIdentifier { Value = token.Value! };
                    lexer.NextToken();
                    break;
                case LexerTokenType.Uri:
                    identifier = new UriIdentifier { Value = token.Value };
                    lexer.NextToken();
                    break;
                default:
                    throw new CssException(string.Format(CultureInfo.InvariantCulture, "{0}: Invalid variable value. Unexpected token '{1}'.", lexer.GetLocationString(), token));
            }
            return identifier;
        }

        [NotNull]
        public IList<Selector> ReadSelectors(CssLexer lexer) {
            if(lexer.Is(LexerTokenType.RuleStart))
                return new List<Selector>();
            var selectors = new List<Selector> { ReadSelector(lexer) };
            while(lexer.Token != null) {
                CssLexerToken token = lexer.Token;
                if(token.Type == LexerTokenType.Comma) {
                    lexer.NextToken();
                    selectors.Add(ReadSelector(lexer));
                    continue;
                }
                if(token.Type == LexerTokenType.RuleStart)
                    break;
                throw new CssException(string.Format(CultureInfo.InvariantCulture, "{0}: Invalid selectors declaration. Unexpected token '{1}'.", lexer.GetLocationString(), token));
            }
            return selectors;
        }

        /// <summary>
        /// Reads one compound selector: an optional leading simple part (#id, .class, '&amp;', a
        /// pseudo, '*' or a tag), then attribute and pseudo parts, then a combinator whose
        /// right-hand side, up to the end of the selector, is read recursively into Next. For 'ul
        /// &gt; li:hover' the first call gets tag ul, the '&gt;' triggers a recursive call for
        /// li:hover linked as Child, and that call returns on the '{' or ',' which the outer loop
        /// then sees and stops on.
        /// </summary>
        public Selector ReadSelector(CssLexer lexer) {
            var selector = new Selector();
            if(lexer.Is(LexerTokenType.Hash)) {
                // The name after '#' or '.' may arrive as an identifier or a Color token; both are
                // accepted.
                selector.Id = lexer.Expect(LexerTokenType.Identifier, LexerTokenType.Color).Value!;
                lexer.NextToken();
            } else if(lexer.Is(LexerTokenType.Dot)) {
                selector.Class = lexer.Expect(LexerTokenType.Identifier, LexerTokenType.Color).Value;
                lexer.NextToken();
            } else if(lexer.Is(LexerTokenType.ParentSelector)) {
                selector.ParentLinkType = ParentSelectorLinkType.Parent;
                lexer.NextToken();
            } else if(lexer.Is(LexerTokenType.Colon)) {
                // After one ':' a second ':' marks a pseudo-element such as '::before'; otherwise
                // the name is a pseudo-class.
                lexer.Consume(LexerTokenType.Colon);
                if(lexer.Is(LexerTokenType.Colon))
                    selector.PseudoElements.Add(ReadPseudoElement(lexer));
                else
                    selector.PseudoClasses.Add(ReadPseudoClass(lexer));
            } else if(lexer.Is(LexerTokenType.Operator, "*")) {
                selector.Tag = "*";
                lexer.NextToken();
            } else if(lexer.Is(LexerTokenType.Identifier)) {
                string value = lexer.Assert(LexerTokenType.Identifier).Value!;
                // A tag token containing a dot is split at the first dot: 'div.note' gives Tag div
                // and Class note, and 'a.b.c' gives Tag a and Class 'b.c'.
                int dotIndex = value.IndexOf('.');
                if(dotIndex >= 0) {
                    selector.Class = value.Substring(dotIndex + 1);
                    selector.Tag = value.Substring(0, dotIndex);
                } else {
                    selector.Tag = value;
                }
                lexer.NextToken();
            }
            // A continue jumps to the while test, so the loop runs until a '{' or ',' breaks it or
            // the lexer reports end of input.
            do {
                CssLexerToken? token = lexer.Token;
                if(token is null)
                    continue;
                if(token.Type == LexerTokenType.AttributeSelectorStart) {
                    if(selector.Attributes == null)
                        selector.Attributes = new List<AttributeSelector>();
                    selector.Attributes.Add(ReadAttributeSelector(lexer));
                    continue;
                }
                if(token.Type == LexerTokenType.Colon) {
                    lexer.Consume(LexerTokenType.Colon);
                    if(lexer.Is(LexerTokenType.Colon))
                        selector.PseudoElements.Add(ReadPseudoElement(lexer));
                    else
                        selector.PseudoClasses.Add(ReadPseudoClass(lexer));
                    continue;
                }
                // '>' gives Child, '+' AdjacentSibling and '~' Sibling; after the operator is
                // stepped over, the remainder becomes Next and receives that link type.
                if(token.Type == LexerTokenType.Operator && token.Value == ">") {
                    lexer.NextToken();
                    selector.Next = ReadSelector(lexer);
                    selector.Next.ParentLinkType = ParentSelectorLinkType.Child;
                    continue;
                }
                if(token.Type == LexerTokenType.Operator && token.Value == "+") {
                    lexer.NextToken();
                    selector.Next = ReadSelector(lexer);
                    selector.Next.ParentLinkType = ParentSelectorLinkType.AdjacentSibling;
                    continue;
                }
                if(token.Type == LexerTokenType.Operator && token.Value == "~") {
                    lexer.NextToken();
                    selector.Next = ReadSelector(lexer);
                    selector.Next.ParentLinkType = ParentSelectorLinkType.Sibling;
                    continue;
                }
                // A selector start with no operator in between, as in 'ul li', is a descendant
                // combinator; the '*' test goes through the lexer because it needs the operator's
                // text.
                if(token.Type == LexerTokenType.Identifier
                    || lexer.Is(LexerTokenType.Operator, "*")
                    || token.Type == LexerTokenType.Hash
                    || token.Type == LexerTokenType.Dot
                ) {
                    selector.Next = ReadSelector(lexer);
                    selector.Next.ParentLinkType = ParentSelectorLinkType.Descendant;
                    continue;
                }
                // '{' and ',' end this selector without being consumed, leaving them for
                // ReadSelectors.
                if(token.Type == LexerTokenType.RuleStart || token.Type == LexerTokenType.Comma)
                    break;
                // '&' later in a selector links the remainder as Parent.
                if(token.Type == LexerTokenType.ParentSelector) {
                    lexer.NextToken();
                    selector.Next = ReadSelector(lexer);
                    selector.Next.ParentLinkType = ParentSelectorLinkType.Parent;
                    continue;
                }
                // An EOF token is accepted here; any other token cannot continue a selector.
                if(token.Type != LexerTokenType.EOF)
                    throw new CssException(string.Format(CultureInfo.InvariantCulture, "{0}: Invalid selector declaration. Unexpected token '{1}'.", lexer.GetLocationString(), token));
            } while(!lexer.EndOfInput);

            return selector;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "All Read...(...) methods should be similar. Not some static others not!")]
        public string ReadPseudoElement(CssLexer lexer) {
            if(lexer.Is(LexerTokenType.Colon))
                // the lexer isn't capable of tokenizing both 'before' and ':before', etc. so we remove it manually
                lexer.Consume(LexerTokenType.Colon);
            if(lexer.Is(LexerTokenType.Colon))
                lexer.Consume(LexerTokenType.Colon);
            string name = lexer.Assert(LexerTokenType.Identifier).Value!;
            lexer.NextToken();
            return name;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "All Read...(...) methods should be similar. Not some static others not!")]
        public PseudoClass ReadPseudoClass(CssLexer lexer) {
            if(lexer.Is(LexerTokenType.Colon))
                // the lexer isn't capable of tokenizing both 'before' and ':before', etc. so we remove it manually
                lexer.Consume(LexerTokenType.Colon);
            string name;
            string? argument = null;
            if(lexer.Is(LexerTokenType.Function)) {
                name = lexer.Token!.Value!;
                lexer.NextToken();
                if(!lexer.Is(LexerTokenType.OpenParenthesis))
                    return new PseudoClass(name) { Argument = argument };
                argument = string.Empty;
                for(CssLexerToken? token = lexer.Consume(LexerTokenType.OpenParenthesis); token != null && token.Type != LexerTokenType.CloseParenthesis; token = lexer.NextToken()) {
                    argument += token.Value;
                }
                lexer.Consume(LexerTokenType.CloseParenthesis);
            } else {
                name = lexer.Assert(LexerTokenType.Identifier).Value!;
                lexer.NextToken();
            }
            return new PseudoClass(name) { Argument = argument };
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "All Read...(...) methods should be similar. Not some static others not!")]
        public AttributeSelector ReadAttributeSelector(CssLexer lexer) {
            lexer.Assert(LexerTokenType.AttributeSelectorStart);
            var attr = new AttributeSelector {
                LeftValue = new Identifier { Value = lexer.Expect(LexerTokenType.Identifier).Value }
            };
            lexer.NextToken();
            if(lexer.Is(LexerTokenType.AttributeSelectorEnd)) {
                lexer.Consume(LexerTokenType.AttributeSelectorEnd);
                return attr;
            } else {
                attr.Operator = lexer.Assert(LexerTokenType.Operator).Value!;
                var right = lexer.Expect(LexerTokenType.Identifier, LexerTokenType.String);
                switch(right.Type) {
                    case LexerTokenType.Identifier:
                        attr.RightValue = new Identifier { Value = right.Value };
                        break;
                    case LexerTokenType.String:
                        attr.RightValue = new StringIdentifier { Value = CssConverter.Unquote(right.Value!) };
                        break;
                }
                lexer.Expect(LexerTokenType.AttributeSelectorEnd);
                lexer.NextToken();
                return attr;
            }
        }

        /// <summary>
        /// Reads the inside of a rule body up to '}' or end of input, without consuming the '}'.
        /// Tokens that can start a selector or combinator begin a nested child rule, '=' begins a
        /// mixin use, and anything else must be an identifier that is either a property (followed
        /// by ':' or '=') or the tag of a nested rule.
        /// </summary>
        public void ReadRuleDeclarations([NotNull] CssLexer lexer, [NotNull] RuleBase rule) {
            while(!lexer.EndOfInput) {
                if(lexer.Is(LexerTokenType.RuleEnd))
                    return;
                // '/' here is the nested-descendant combinator and '*' the universal selector;
                // both start child rules rather than values.
                if(lexer.Is(LexerTokenType.Dot) || lexer.Is(LexerTokenType.Hash) || lexer.Is(LexerTokenType.ParentSelector) || lexer.Is(LexerTokenType.AttributeSelectorStart) || lexer.Is(LexerTokenType.Operator, ">") || lexer.Is(LexerTokenType.Operator, "+") || lexer.Is(LexerTokenType.Operator, "~") || lexer.Is(LexerTokenType.Operator, "/") || lexer.Is(LexerTokenType.Operator, "*")) {
                    ReadChildRule(lexer, rule);
                    continue;
                }
                if(lexer.Is(LexerTokenType.Operator, "=")) {
                    if(rule.Declarations == null)
                        rule.Declarations = new List<DeclarationBase>();
                    rule.Declarations.Add(ReadMixInDeclaration(lexer));
                    continue;
                }
                // A token that is none of the above, such as a string or number, is fatal here.
                string name = lexer.Assert(LexerTokenType.Identifier).Value!;
                lexer.NextToken();
                // 'width = 10px;' is accepted as 'width: 10px;' with a warning, which throws
                // unless the lexer is lenient.
                if(lexer.Is(LexerTokenType.Operator, "=") || lexer.Is(LexerTokenType.Colon)) {
                    if(lexer.Is(LexerTokenType.Operator, "=")) {
                        Warning(lexer, "Treating unexpected operator '=' as ':'!");
                        lexer.Consume(LexerTokenType.Operator);
                    }
                    else
                        lexer.Consume(LexerTokenType.Colon);
                    if(rule.Declarations == null)
                        rule.Declarations = new List<DeclarationBase>();
                    var values = ReadDeclarationValues(lexer);
                    rule.Declarations.Add(new Declaration {
                        Identifier = new Identifier(name),
                        Values = values
                    });
                } else {
                    // An identifier not followed by ':' or '=' is the tag of a nested rule, as in
                    // 'ul li { ... }' inside a body, where ul is the name just read and li the
                    // rest.
                    ReadChildRule(lexer, rule, name);
                }
            }
        }

        /// <summary>
        /// Prefixes the message with the lexer's current location. A strict lexer throws before the
        /// callback is reached, so WarningAction receives warnings only from lenient parsing.
        /// </summary>
        private void Warning(CssLexer lexer, string format) {
            string position = lexer.GetLocationString();
            string warning = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", position, format);
            if(!lexer.IsLenient)
                throw new CssException(warning);
            if(WarningAction != null)
                WarningAction(warning);
        }

        /// <summary>
        /// Requires '{' as the current token, fills the rule from the declarations inside, and then
        /// requires the closing '}', leaving the lexer on the token after the block.
        /// </summary>
        private void ReadRuleBody(CssLexer lexer, RuleBase rule) {
            lexer.Consume(LexerTokenType.RuleStart);
            ReadRuleDeclarations(lexer, rule);
            lexer.Consume(LexerTokenType.RuleEnd);
        }

        /// <summary>
        /// Adds a nested rule to parent. With tag set, the identifier already read becomes the
        /// first selector and whatever ReadSelectors finds before '{' is linked after it as a
        /// descendant; without it, a leading combinator is read first and applied to the first
        /// selector of an ordinary rule. The child records its parent and is appended to
        /// parent.Children, created on first use.
        /// </summary>
        private void ReadChildRule(CssLexer lexer, RuleBase parent, string? tag = null) {
            Rule rule;
            if(!string.IsNullOrEmpty(tag)) {
                IList<Selector> selectors = ReadSelectors(lexer);
                var selector = new Selector {
                    Tag = tag,
                    ParentLinkType = ParentSelectorLinkType.Descendant,
                    Next = selectors.Count > 0 ? selectors[0] : null
                };
                rule = new Rule { Selectors = new[] { selector } };
                ReadRuleBody(lexer, rule);
            } else {
                // After '&' the rule may continue with parts such as ':hover', so no selector
                // start is checked; for every other link type the current token must begin a real
                // selector.
                ParentSelectorLinkType linkType = ReadParentLinkType(lexer);
                if(linkType != ParentSelectorLinkType.Parent)
                    lexer.AssertSelectorStart();
                rule = ReadRule(lexer);
                // The link type is applied to the first selector only, overwriting what
                // ReadSelector set for it.
                rule.Selectors[0].ParentLinkType = linkType;
            }

            rule.Parent = parent;
            if(parent.Children == null)
                parent.Children = new List<RuleBase>();
            parent.Children.Add(rule);
            // A ';' after a nested block, as in 'a { b { } ; }', is skipped without a warning.
            if(lexer.Is(LexerTokenType.Semicolon))
                lexer.NextToken();
        }

        /// <summary>
        /// Consumes a single leading '+', '&gt;', '~', '/' or '&amp;' and maps it to its link type;
        /// with none of these nothing is consumed and Descendant is returned, as for '.x { }'
        /// nested in a body.
        /// </summary>
        private static ParentSelectorLinkType ReadParentLinkType(CssLexer lexer) {
            var linkType = ParentSelectorLinkType.Descendant;
            if(lexer.Is(LexerTokenType.Operator, "+")) {
                linkType = ParentSelectorLinkType.AdjacentSibling;
                lexer.NextToken();
            } else if(lexer.Is(LexerTokenType.Operator, ">")) {
                linkType = ParentSelectorLinkType.Child;
                lexer.NextToken();
            } else if(lexer.Is(LexerTokenType.Operator, "~")) {
                linkType = ParentSelectorLinkType.Sibling;
                lexer.NextToken();
            } else if(lexer.Is(LexerTokenType.Operator, "/")) {
                linkType = ParentSelectorLinkType.NestedDescendant;
                lexer.NextToken();
            } else if(lexer.Is(LexerTokenType.ParentSelector)) {
                linkType = ParentSelectorLinkType.Parent;
                lexer.NextToken();
            }
            return linkType;
        }
    }
}
