/*
 * A BusinessLogicException for parse failures that also records a line and character position.
 * Every constructor uses ErrorUids.Parser.Unspecified, and those taking an IParsePosition copy its
 * two numbers through SetPosition. Serialization adds LinePos and CharPos on top of the base data.
 * ToString leads with the message and position instead of the base class's uid format.
 */
namespace update.Lib.Contracts.Exceptions
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;
    using update.Lib.Contracts.Parse;

    /// <summary>
    /// Represents an exception that is thrown when a 'ParseError' occurs.
    /// </summary>
    [Serializable]
    public class ParseException : BusinessLogicException, IParsePosition
    {
        public ParseException()
            : base(ErrorUids.Parser.Unspecified)
        { }

        public ParseException(string reasonForFailure)
            : base(ErrorUids.Parser.Unspecified, reasonForFailure)
        { }

        public ParseException(string reasonForFailure, IParsePosition position)
            : base(ErrorUids.Parser.Unspecified, reasonForFailure)
        {
            SetPosition(position);
        }

        public ParseException(string reasonForFailure, Exception ex)
            : base(ErrorUids.Parser.Unspecified, reasonForFailure, ex)
        { }

        public ParseException(string reasonForFailure, IParsePosition position, Exception ex)
            : base(ErrorUids.Parser.Unspecified, reasonForFailure, ex)
        {
            SetPosition(position);
        }

        protected ParseException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
            // Reads the keys that GetObjectData writes below; if either name changes, both sides
            // must change together or deserialization will fail.
            LinePos = serializationInfo.GetInt32("LinePos");
            CharPos = serializationInfo.GetInt32("CharPos");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("LinePos", LinePos);
            info.AddValue("CharPos", CharPos);
        }

        public int LinePos { get; set; }
        public int CharPos { get; set; }

        public string MessageWithPosition
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} (Line {1}, Position {2})",
                    (string.IsNullOrEmpty(LocalizedMessage)) ? Message : LocalizedMessage, LinePos, CharPos);
            }
        }

        public override string ToString()
        {
            // Reuses the base GetTypeAndStackTrace but not ToStringWithoutStackTrace, so the
            // ErrorUid does not appear in this text.
            return string.Format("{0}, {1}", MessageWithPosition, GetTypeAndStackTrace());
        }

        private void SetPosition(IParsePosition position)
        {
            // A null position is ignored, which leaves both fields at their default value of 0.
            if (position == null)
            {
                return;
            }

            LinePos = position.LinePos;
            CharPos = position.CharPos;
        }
    }
}
