/*
 * A parsed token with its type, its processed and raw text, and its offset, length and
 * line/character position. ToString formats it for diagnostics.
 */
namespace update.Lib.Contracts.Parse
{
    using System.Diagnostics.Contracts;

    public class Token : IParsePosition
    {
        public TokenType TokenType { get; set; }
        public string Value { get; set; }
        public int StartPos { get; set; }
        public int Length { get; set; }
        public string RawValue { get; set; }
        public int LinePos { get; set; }
        public int CharPos { get; set; }

        public override string ToString()
        {
            // A position of 0,0 counts as unknown and is left out. LinePos 3 with CharPos 0 still
            // prints the position.
            if (LinePos != 0 || CharPos != 0)
            {
                // When Value is null, RawValue is shown in its place.
                return string.Format("{0}, Value: '{1}' (Line: {2}, Position: {3})", TokenType, Value ?? RawValue, LinePos, CharPos);
            }
            return string.Format("{0}, Value: '{1}'", TokenType, Value ?? RawValue);
        }
    }
}
