/*
 * Token kinds numbered None = 0 through Whitespace = 15, the values a token reader checks against.
 */
namespace update.Lib.Contracts.Parse {
    public enum TokenType {
        None,
        Literal,
        Identifier,
        Number,
        Operator,
        GroupStart,
        GroupEnd,
        Keyword,
        Function,
        DataType,
        Delimiter,
        Comment,
        End,
        Unknown,
        Symbol,
        Whitespace
    }
}
