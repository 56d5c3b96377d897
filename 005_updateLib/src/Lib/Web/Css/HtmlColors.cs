namespace update.Lib.Web.Css
{
    /// <summary>
    /// The colour names of HTML: the <see cref="CssLexer"/> reads them as <see cref="LexerTokenType.Color"/>
    /// tokens (any case), which <see cref="CssConverter.ToColor"/> turns into colours.
    /// </summary>
    public enum HtmlColors
    {
        Aqua,
        Black,
        Blue,
        Fuchsia,
        Gray,
        Green,
        Lime,
        Maroon,
        Navy,
        Olive,
        Purple,
        Red,
        Silver,
        Teal,
        White,
        Yellow
    }
}
