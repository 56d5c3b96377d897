namespace update.Lib.Web.Css
{
    /// <summary>
    /// The kinds of tokens that the <see cref="CssLexer"/> produces.
    /// </summary>
    public enum LexerTokenType
    {
        /// <summary>A name: a tag, class, property or keyword (<c>div</c>, <c>solid</c>).</summary>
        Identifier,
        /// <summary>A name directly followed by <c>(</c> (<c>rgba</c>, <c>url</c>).</summary>
        Function,
        /// <summary>A variable or mix-in argument (<c>!name</c>).</summary>
        Variable,
        /// <summary>A number without its unit (<c>12</c>, <c>-1.5</c>).</summary>
        Number,
        /// <summary>The unit that follows a number (<c>px</c>, <c>%</c>).</summary>
        Unit,
        /// <summary>A quoted string, quotes included.</summary>
        String,
        /// <summary>The unquoted content of <c>url(...)</c>.</summary>
        Uri,
        /// <summary>A colour name (one of <see cref="HtmlColors"/>).</summary>
        Color,
        /// <summary><c>#</c>, before an id or a hex colour.</summary>
        Hash,
        /// <summary><c>.</c>, before a class or a fraction.</summary>
        Dot,
        /// <summary><c>:</c></summary>
        Colon,
        /// <summary><c>;</c></summary>
        Semicolon,
        /// <summary><c>,</c></summary>
        Comma,
        /// <summary>An operator (<c>+ - * / % = &gt; ~ ~= |= ^= $= *=</c> ...).</summary>
        Operator,
        /// <summary><c>!important</c></summary>
        Important,
        /// <summary><c>true</c></summary>
        True,
        /// <summary><c>false</c></summary>
        False,
        /// <summary><c>@</c>, before the name of an at-rule.</summary>
        AtRuleStart,
        /// <summary><c>{</c></summary>
        RuleStart,
        /// <summary><c>}</c></summary>
        RuleEnd,
        /// <summary><c>(</c></summary>
        OpenParenthesis,
        /// <summary><c>)</c></summary>
        CloseParenthesis,
        /// <summary><c>[</c></summary>
        AttributeSelectorStart,
        /// <summary><c>]</c></summary>
        AttributeSelectorEnd,
        /// <summary><c>&amp;</c>, the parent selector of a nested rule.</summary>
        ParentSelector,
        /// <summary>The text of a comment.</summary>
        Comment,
        /// <summary><c>//</c></summary>
        SingleLineCommentStart,
        /// <summary><c>/*</c></summary>
        MultiLineCommentStart,
        /// <summary><c>*/</c></summary>
        MultiLineCommentEnd,
        /// <summary>The end of the input.</summary>
        EOF
    }
}
