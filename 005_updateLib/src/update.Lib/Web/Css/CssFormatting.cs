namespace update.Lib.Web.Css
{
    /// <summary>
    /// How the <see cref="CssWriter"/> lays out what it writes.
    /// </summary>
    public enum CssFormatting
    {
        /// <summary>Compact: only the white space that the meaning needs.</summary>
        None,
        /// <summary>A line a declaration, rule bodies indented.</summary>
        Indented,
        /// <summary>On one line, with spaces after separators and around operators and braces.</summary>
        WhiteSpaced
    }
}
