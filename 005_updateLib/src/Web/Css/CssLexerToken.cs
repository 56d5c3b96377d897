/*
 * Holds one CSS lexer token, made up of its type, optional text and start and end positions, and
 * formats it for debugging. LexerPosition is a mutable line and character pair. A single instance
 * may be shared, and Set changes it in place, while Clone and the copy constructor make
 * independent copies.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Lib.Web.Css
{
    public class CssLexerToken
    {
        public LexerPosition Start { get; set; }

        public LexerPosition End { get; set; }

        public string Value { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        public LexerTokenType Type { get; set; }

        public override string ToString()
        {
            // Produces text such as "<Type> [3:5-3:9] = <red>", and the position and value parts
            // are left out when they are null.
            var result = Type.ToString();
            if (Start != null && End != null)
            {
                // Compares references, not values: separate Start and End objects with equal
                // numbers still print as a range.
                if (ReferenceEquals(Start, End))
                {
                    result += " [" + Start + "]";
                }
                else
                {
                    result += " [" + Start + "-" + End + "]";
                }
            }

            if (Value != null)
            {
                result += " = <" + Value + ">";
            }

            return result;
        }

        /// <summary>
        /// Counts the comment start and end markers as comments, not only the comment body.
        /// </summary>
        public bool IsComment =>
            Type == LexerTokenType.MultiLineCommentStart ||
            Type == LexerTokenType.MultiLineCommentEnd ||
            Type == LexerTokenType.Comment ||
            Type == LexerTokenType.SingleLineCommentStart;

    }

    public sealed class LexerPosition
    {
        public LexerPosition(LexerPosition position)
        {
            LineNo = position.LineNo;
            CharPos = position.CharPos;
        }

        public LexerPosition(int lineNo, int charPos)
        {
            LineNo = lineNo;
            CharPos = charPos;
        }

        public int LineNo { get; set; }

        public int CharPos { get; set; }

        /// <summary>
        /// Copies the numbers in place, so every holder of this same instance sees the new
        /// position.
        /// </summary>
        public void Set(LexerPosition other)
        {
            LineNo = other.LineNo;
            CharPos = other.CharPos;
        }

        public override string ToString()
        {
            return LineNo + ":" + CharPos;
        }

        public LexerPosition Clone()
        {
            return new LexerPosition(LineNo, CharPos);
        }

    }
}
