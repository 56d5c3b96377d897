/*
 * Reads tokens with position tracking: Read and Is overloads check expected token types or a text
 * predicate, Peek looks ahead, ReadGroup reads a grouped span, and SkipPredicate filters tokens.
 */
using System;

namespace update.Lib.Contracts.Parse {
    public interface ITokenReader : IParsePosition, IDisposable {
        Token Read();

        Token Read(params TokenType[] expectedTokenTypes);

        Token Read(TokenType expectedTokenType, Predicate<string> match);

        string ReadGroup(bool excludeStartAndEnd = false);

        Token Peek();

        bool Is(params TokenType[] expectedTokenTypes);

        bool Is(TokenType expectedTokenType, Predicate<string> match);

        Predicate<Token> SkipPredicate { get; set; }
    }
}
