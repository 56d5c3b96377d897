/*
 * Adds parsing helpers to CssLexer that inspect, require or step past its current token. Is only
 * tests the current token and never moves the lexer. Assert tests the current token, returns it on
 * success and otherwise throws a CssException that names the source location. Expect calls
 * NextToken first and then asserts on the new token, while Consume asserts on the current token
 * and then calls NextToken, returning the token that follows. A null current token is reported as
 * the end of input, and every message is formatted with the invariant culture.
 */
using System;
using System.Linq;
using System.Globalization;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Web.Css
{
 public static class CssLexerExtensions
 {
  /// <summary>
  /// Checks if the lexers current token is of the specified type.
  /// </summary>
  /// <param name="lexer"></param>
  /// <param name="tokenType"></param>
  /// <returns></returns>
  public static bool Is([NotNull] this CssLexer lexer, LexerTokenType tokenType)
  {
   // A null token gives false instead of throwing, so callers can probe past the end of input.
   return lexer.Token != null && lexer.Token.Type == tokenType;
  }

  public static bool Is([NotNull] this CssLexer lexer, LexerTokenType tokenType, string value)
  {
   // The value match is ordinal, so it is case-sensitive: "Px" does not match "px".
   return lexer.Token != null && lexer.Token.Type == tokenType && String.Compare(lexer.Token.Value, value, StringComparison.Ordinal) == 0;
  }

  public static bool Is([NotNull] this CssLexer lexer, params LexerTokenType[] tokenTypes)
  {
   // Forwards to the token overload, so the lexer and token forms share one null and membership
   // check.
   return Is(lexer.Token, tokenTypes);
  }

  public static bool Is([CanBeNull]this CssLexerToken token, params LexerTokenType[] tokenTypes)
  {
   // With an empty tokenTypes array this is false for any token.
   return token != null && tokenTypes.Contains(token.Type);
  }

  /// <summary>
  /// Checks if the lexers current token is of the specified type, else it throws a CssException.
  /// </summary>
  /// <param name="lexer"></param>
  /// <param name="tokenType"></param>
  /// <returns></returns>
  [NotNull]
  public static CssLexerToken Assert([NotNull]this CssLexer lexer, LexerTokenType tokenType)
  {
   CssLexerToken result = lexer.Token;
   if (result == null)
    throw new CssException(String.Format(CultureInfo.InvariantCulture, "{0}: Unexpected end of input while looking for {1}.", GetLocationString(lexer), tokenType));
   // The null case is handled first, so this message can always report the actual token type.
   if (!result.Is(tokenType))
    throw new CssException(String.Format(CultureInfo.InvariantCulture, "{0}: Unexpected token! Expected {1}, had {2}.", GetLocationString(lexer), tokenType, TokenType(lexer)));
   return result;
  }
  /// <summary>
  /// Checks if the lexers current token is of the specified types, else it throws a CssException.
  /// </summary>
  /// <param name="lexer"></param>
  /// <param name="tokenTypes"></param>
  /// <returns></returns>
  [NotNull]
  public static CssLexerToken Assert([NotNull]this CssLexer lexer, params LexerTokenType[] tokenTypes)
  {
   CssLexerToken result = lexer.Token;
   if (result == null)
    throw new CssException(String.Format(CultureInfo.InvariantCulture, "{0}: Unexpected end of input while looking for one of {1}.", GetLocationString(lexer), String.Join(",", tokenTypes.Select(t => t.ToString()))));
   // With an empty tokenTypes array, a non-null token always fails here, and the list in the
   // message is empty.
   if (!result.Is(tokenTypes))
    throw new CssException(String.Format(CultureInfo.InvariantCulture, "{0}: Unexpected token! Expected one of {1}, had {2}.", GetLocationString(lexer), String.Join(",", tokenTypes.Select(t => t.ToString())), TokenType(lexer)));
   return result;
  }

  [NotNull]
  public static CssLexerToken AssertSelectorStart([NotNull]this CssLexer lexer)
  {
   CssLexerToken result = lexer.Token;
   if (result == null)
    throw new CssException(String.Format(CultureInfo.InvariantCulture, "{0}: Unexpected end of input while looking for a selector.", GetLocationString(lexer)));
   // Accepts a hash, dot, identifier, parent selector or attribute-selector opener, plus the
   // operator "*" as a selector start. An operator with any other value, such as "+", is rejected.
   if (!result.Is(LexerTokenType.Hash, LexerTokenType.Dot, LexerTokenType.Identifier, LexerTokenType.ParentSelector, LexerTokenType.AttributeSelectorStart) && !(result.Is(LexerTokenType.Operator) && result.Value == "*"))
    throw new CssException(String.Format(CultureInfo.InvariantCulture, "{0}: Unexpected token! Expected the start of a selector, had {1} '{2}'.", GetLocationString(lexer), result.Type, result.Value));
   return result;
  }

  /// <summary>
  /// Checks if the lexers current token is of the specified type and value, else it throws a CssException.
  /// </summary>
  /// <param name="lexer"></param>
  /// <param name="tokenType"></param>
  /// <param name="value"></param>
  /// <returns></returns>
  [NotNull]
  public static CssLexerToken Assert([NotNull]this CssLexer lexer, LexerTokenType tokenType, String value)
  {
   CssLexerToken result = lexer.Token;
   if (result == null)
    throw new CssException(String.Format(CultureInfo.InvariantCulture, "{0}: Unexpected end of input while looking for {1} '{2}'.", GetLocationString(lexer), tokenType, value));
   // Both type and value must match. A token of the right type whose value differs under ordinal
   // comparison still throws.
   if (result.Type != tokenType || String.Compare(result.Value, value, StringComparison.Ordinal) != 0)
    throw new CssException(String.Format(CultureInfo.InvariantCulture, "{0}: Unexpected token! Expected {1} '{2}', had {3} '{4}'.", GetLocationString(lexer), tokenType, value, result.Type, result.Value));
   return result;
  }
  /// <summary>
  /// Advances before checking, so the token that was current is skipped without a check. The
  /// returned token is the one that is now current.
  /// </summary>
  [NotNull]
  public static CssLexerToken Expect([NotNull]this CssLexer lexer, LexerTokenType tokenType)
  {
   lexer.NextToken();
   return Assert(lexer, tokenType);
  }

  [NotNull]
  public static CssLexerToken Expect([NotNull]this CssLexer lexer, params LexerTokenType[] tokenTypes)
  {
   lexer.NextToken();
   return Assert(lexer, tokenTypes);
  }

  [NotNull]
  public static CssLexerToken Expect([NotNull]this CssLexer lexer, LexerTokenType tokenType, String value)
  {
   lexer.NextToken();
   return Assert(lexer, tokenType, value);
  }
  /// <summary>
  /// Checks the current token before advancing, then returns the next token, which may be null at
  /// the end of input.
  /// </summary>
  [CanBeNull]
  public static CssLexerToken Consume([NotNull]this CssLexer lexer, LexerTokenType tokenType)
  {
   Assert(lexer, tokenType);
   return lexer.NextToken();
  }
  [CanBeNull]
  public static CssLexerToken Consume([NotNull]this CssLexer lexer, params LexerTokenType[] tokenTypes)
  {
   Assert(lexer, tokenTypes);
   return lexer.NextToken();
  }
  [CanBeNull]
  public static CssLexerToken Consume(this CssLexer lexer, LexerTokenType tokenType, string value)
  {
   Assert(lexer, tokenType, value);
   return lexer.NextToken();
  }

  public static string GetLocationString(this CssLexer lexer)
  {
   CssLexerToken token = lexer.Token;
   return token != null ? String.Format(CultureInfo.InvariantCulture, "{0}({1}:{2})", lexer.Uri ?? "unknown", token.Start == null ? "?" : token.Start.LineNo.ToString(CultureInfo.InvariantCulture), token.Start == null ? "?" : token.Start.CharPos.ToString(CultureInfo.InvariantCulture)) : lexer.Uri ?? "unknown";
  }

  private static string TokenType(CssLexer lexer)
  {
   // Gives "<unknown>" when there is no current token, so the error messages never dereference
   // null.
   return lexer.Token == null ? "<unknown>" : lexer.Token.Type.ToString();
  }
 }
}
