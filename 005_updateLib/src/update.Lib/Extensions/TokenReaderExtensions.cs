/*
 * Consumes tokens, handing each non-matching one to action and returning the first match; running
 * out of tokens throws FormatException.
 */
using System;
using update.Lib.Contracts.Parse;

namespace update.Lib.Extensions
{
	public static class TokenReaderExtensions
	{
		public static Token ReadUntil(this ITokenReader tokenReader, Func<Token, bool> predicate, Action<Token> action)
		{
			while (true)
			{
				Token token = tokenReader.Read();

				if (token == null)
					throw new FormatException("Unexpected end of expression.");

				if (predicate(token))
					return token;

				action(token);
			}
		}
	}
}
