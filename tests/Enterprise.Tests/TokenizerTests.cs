using System.Collections.Generic;
using System.IO;
using System.Linq;
using update.Lib.Contracts.Exceptions;
using update.Lib.Contracts.Parse;
using update.Lib.Parse;
using Xunit;

namespace Enterprise.Tests
{
    public class TokenizerTests
    {
        private static Tokenizer CreateTokenizer()
        {
            var tokenizer = new Tokenizer();
            // Both ">=" and ">" are registered; the input must still give one ">=" token.
            tokenizer.AddToken(">=", TokenType.Symbol);
            tokenizer.AddToken(">", TokenType.Symbol);
            // The keyword is registered in lower case but must also match "AND", and the token
            // keeps the input's case.
            tokenizer.AddToken("and", TokenType.Keyword);
            return tokenizer;
        }

        private static List<Token> Tokenize(string text)
        {
            var tokens = new List<Token>();
            using (ITokenReader reader = CreateTokenizer().CreateReader(new StringReader(text)))
            {
                Token token;
                // Read returns null at the end of input.
                while ((token = reader.Read()) != null)
                    tokens.Add(token);
            }
            return tokens;
        }

        [Fact]
        public void TokenizerSplitsAnExpressionIntoTypedTokensWithTheirPositions()
        {
            // The escaped quotes inside the literal come out as plain quotes in its value.
            List<Token> tokens = Tokenize("sum(price, 'a \\'b\\'')>=10.5 AND\nx");

            Assert.Equal(
                new[] { "Identifier sum", "GroupStart (", "Identifier price", "Delimiter ,", "Literal a 'b'", "GroupEnd )", "Symbol >=", "Number 10.5", "Keyword AND", "Identifier x" },
                tokens.Select(t => t.TokenType + " " + t.Value));
            Token symbol = tokens[6];
            // StartPos is a zero-based offset into the raw text, backslashes included: ">=" starts
            // at 21.
            Assert.Equal(21, symbol.StartPos);
            Assert.Equal(2, symbol.Length);
            Token last = tokens.Last();
            Assert.Equal(2, last.LinePos);
            Assert.Equal(1, last.CharPos);
            Assert.Equal(1, last.Length);
            Assert.Equal("x", last.RawValue);
        }

        [Fact]
        public void TokenReaderReadsAGroupAndChecksTheTypesThatItExpects()
        {
            using (ITokenReader reader = CreateTokenizer().CreateReader(new StringReader("count (a, (b)) > 1")))
            {
                Assert.Equal("count", reader.Read(TokenType.Identifier).Value);
                Assert.True(reader.Is(TokenType.GroupStart));
                // ReadGroup(true) returns the text between the outer parentheses and keeps the
                // nested group.
                Assert.Equal("a, (b)", reader.ReadGroup(true));
                Assert.Equal(">", reader.Read(TokenType.Symbol, v => v == ">").Value);
                var error = Assert.Throws<ParseException>(() => reader.Read(TokenType.Literal));
                Assert.Equal(1, error.LinePos);
                Assert.Equal(18, error.CharPos);
            }
        }

        [Theory]
        [InlineData("name 'open", "Unterminated string literal.")]
        [InlineData("a # b", "Unexpected token '#'.")]
        [InlineData("'a\\qb'", "Unknown escaped sequence found in literal.")]
        public void TokenizerRejectsWhatItDoesNotKnow(string text, string message)
        {
            var error = Assert.Throws<ParseException>(() => Tokenize(text));
            Assert.Equal(message, error.Message);
        }
    }
}
