/*
 * Writes CSS to a TextWriter token by token. Each public method tags its text with a token kind
 * and hands it to Write. Write decides on a line break, indentation or a single space from the
 * previous token and text and from Formatting, then records the new token. Close and Dispose close
 * the wrapped writer once.
 */
using System;
using System.IO;
using System.Text;
using update.Lib.Extensions;
using update.Lib.Web.Css;

namespace update.Lib.Web.Css
{
	public sealed class CssWriter : ICssWriter, IDisposable
	{
		private readonly TextWriter _writer;
		private string _lastValue;
		private string _indentPrefix;
		private bool _isClosed;
		private WriterToken _lastToken = WriterToken.None;
		/// <summary>
		/// Starts true, so the very first token is treated as beginning a line.
		/// </summary>
		private bool _isBol = true;

		#region Enumerations

		private enum WriterToken
		{
			None,
			RuleStart,
			RuleEnd,
			AttributeSelectorStart,
			AttributeSelectorEnd,
			Identifier,
			Operator,
			Separator,
			ExpressionStart,
			ExpressionEnd,
			Dimension,
			String,
			Comment,
			SingleLineComment
		}

		#endregion

		#region Constructors

		public CssWriter(TextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			_writer = writer;
			// UpdateIndent adds and strips Indent's length, so Indent should not change while a
			// rule is open.
			Indent = "   ";
		}

		#endregion

		#region Properties

		public CssFormatting Formatting { get; set; }

		public string Indent { get; set; }

		#endregion

		#region ICssWriter Members

		public void Dispose()
		{
			// Close ignores repeated calls, so disposing after Close is harmless.
			Close();

			GC.SuppressFinalize(this);
		}

		public void WriteRuleStart()
		{
			Write(WriterToken.RuleStart, "{");
		}

		public void WriteIdentifier(string identifier)
		{
			Write(WriterToken.Identifier, identifier);
		}

		public void WriteRuleEnd()
		{
			Write(WriterToken.RuleEnd, "}");
		}

		public void WriteAttributeSelectorStart()
		{
			Write(WriterToken.AttributeSelectorStart, "[");
		}

		public void WriteAttributeSelectorEnd()
		{
			Write(WriterToken.AttributeSelectorEnd, "]");
		}

		public void WriteOperator(string @operator)
		{
			Write(WriterToken.Operator, @operator);
		}

		public void WriteSeparator(string separator)
		{
			Write(WriterToken.Separator, separator);
		}

		public void WriteExpressionStart()
		{
			// After an identifier, a separate " " separator is written first, so "x" then "("
			// gives "x (". WriteFunctionArgumentStart gives "x(".
			if (_lastToken == WriterToken.Identifier)
			{
				WriteSeparator(" ");
			}

			Write(WriterToken.ExpressionStart, "(");
		}

		public void WriteExpressionEnd()
		{
			Write(WriterToken.ExpressionEnd, ")");
		}

		public void WriteFunctionArgumentStart()
		{
			Write(WriterToken.ExpressionStart, "(");
		}

		public void WriteFunctionArgumentEnd()
		{
			Write(WriterToken.ExpressionEnd, ")");
		}

		public void WriteDimension(string value, string unit)
		{
			// A null unit writes the bare value, and "10","px" gives "10px".
			Write(WriterToken.Dimension, string.Format("{0}{1}", value, unit ?? string.Empty));
		}

		public void WriteComment(string value)
		{
			Write(WriterToken.Comment, string.Format("/* {0} */", value));
		}

		public void WriteSingleLineComment(string value)
		{
			Write(WriterToken.SingleLineComment, string.Format("// {0}\r\n", value));
		}

		public void WriteString(string value)
		{
			// Escape all occurrences of ' so that css does not terminate incorrectly and ignores the rest of the css file content
			if (value != null)
			{
				// replace only '
				value = value.Replace("\\\'", "\'").Replace("\'", "\\\'");

				StringBuilder sb = null;
				int numChars = 0;
				bool foundHexEscape = false;

				foreach (char c in value)
				{
					// Characters from 0x1000 up become hex escapes. The builder is created lazily
					// with the numChars characters already passed.
					if ((int)c >= 4096)
					{
						if (sb == null)
						{
							sb = new StringBuilder(value, 0, numChars, value.Length + 10);
						}

						sb.Append('\\');
						string charHex = Convert.ToString((int)c, 16);
						sb.Append(charHex);

						// the css specifiction requires to close the escape with either a space
						// or a new line - otherwise it might quote the next character in the sequence
						// after that we need a space after it to make it parsed correctly
						if (charHex.Length < 6)
						{
							foundHexEscape = true;
						}
					}
					else if (sb != null)
					{
						if (foundHexEscape)
						{
							// A following hex digit would extend the escape, so a space separates
							// them: U+4E2D then 'a' gives \4e2d a.
							if (c >= '0' && c <= '9' || c >= 'A' && c <= 'F' || c >= 'a' && c <= 'f')
							{
								sb.Append(' ');
							}

							foundHexEscape = false;
						}
						sb.Append(c);
					}

					++numChars;
				}
				if (sb != null)
				{
					value = sb.ToString();
				}
			}

			// A null value writes ''.
			Write(WriterToken.String, string.Format("'{0}'", value));
		}

		public void WriteSelector(string tag, string @class, string id)
		{
			var selector = String.Empty;

			if (tag != null)
				selector += tag;

			if (@class != null)
				selector += "." + @class;

			if (id != null)
				selector += "#" + id;

			// A ("a","x",null) call writes a.x, and all nulls write an empty identifier.
			Write(WriterToken.Identifier, selector);
		}

		public void Close()
		{
			if (_isClosed)
				return;

			_isClosed = true;

			_writer.Close();
		}

		#endregion

		#region Write Logic

		private void Write(WriterToken token, string s)
		{
			// The linefeed and indent checks read _lastToken, so they must run before it is
			// replaced below.
			if (IsLinefeedRequired(token))
			{
				_writer.WriteLine();
				UpdateIndent(token);
				_isBol = true;
			}

			// At line start the indent prefix replaces any space. While the prefix is null, the
			// space rules still apply.
			if (_isBol && _indentPrefix != null)
			{
				_writer.Write(_indentPrefix);
			}
			else if (IsWhitespaceRequired(token, s))
			{
				_writer.Write(" ");
			}

			_writer.Write(s);

			_isBol = false;

			_lastToken = token;
			_lastValue = s;
		}

		private bool IsLinefeedRequired(WriterToken token)
		{
			// With Indented, a line break follows { unless } comes next, so an empty rule stays
			// {}. Line breaks also follow every } and every ; separator.
			if (Formatting != CssFormatting.Indented)
				return false;

			if (_lastToken == WriterToken.RuleStart)
				return token != WriterToken.RuleEnd;

			if (_lastToken == WriterToken.RuleEnd)
				return true;

			if (_lastToken == WriterToken.Separator && _lastValue == ";")
				return true;

			return false;
		}

		private bool IsWhitespaceRequired(WriterToken token, string s)
		{
			// In every mode, adjacent identifiers or dimensions get a space unless the new one
			// starts with ":". So "1px","2px" gives "1px 2px", and "a",":hover" gives "a:hover".
			if ((_lastToken == WriterToken.Identifier || _lastToken == WriterToken.Dimension) && (token == WriterToken.Identifier || token == WriterToken.Dimension) && !s.StartsWith(":", StringComparison.CurrentCulture))
				return true;

			if (Formatting == CssFormatting.WhiteSpaced)
			{
				if (_lastToken == WriterToken.RuleStart)
					return token != WriterToken.RuleEnd;

				if (_lastToken == WriterToken.Separator && (_lastValue == "," || _lastValue == ":" || _lastValue == ";"))
					return true;

				if (_lastToken == WriterToken.Operator)
					return true;

				if (token == WriterToken.ExpressionStart)
					return _lastToken == WriterToken.ExpressionEnd;

				if (token == WriterToken.Operator)
					return true;

				if (token == WriterToken.RuleStart)
					return true;

				if (token == WriterToken.String)
					return _lastToken == WriterToken.Identifier;

				if (token == WriterToken.RuleEnd)
					return _lastToken != WriterToken.RuleStart;

				if (token == WriterToken.Identifier)
					return _lastToken == WriterToken.ExpressionEnd || _lastToken == WriterToken.RuleEnd;
			}
			else if (Formatting == CssFormatting.Indented)
			{
				// Indented mirrors WhiteSpaced except that line breaks handle the text after { and
				// before }. For example, a { color : red ; } with ":" and ";" as separators gives
				// "a {", "   color: red;", "}" on three lines.
				if (_lastToken == WriterToken.Separator && (_lastValue == "," || _lastValue == ":" || _lastValue == ";"))
					return true;

				if (_lastToken == WriterToken.Operator)
					return true;

				if (token == WriterToken.ExpressionStart)
					return _lastToken == WriterToken.ExpressionEnd;

				if (token == WriterToken.Operator)
					return true;

				if (token == WriterToken.RuleStart)
					return true;

				if (token == WriterToken.String)
					return _lastToken == WriterToken.Identifier;

				if (token == WriterToken.Identifier)
					return _lastToken == WriterToken.ExpressionEnd;
			}

			return false;
		}

		private void UpdateIndent(WriterToken token)
		{
			if (Formatting != CssFormatting.Indented)
				return;

			if (_lastToken == WriterToken.RuleStart && token != WriterToken.RuleEnd)
			{
				// Indentation grows on the first token inside a rule, so a nested rule gains one
				// more Indent.
				_indentPrefix = (_indentPrefix ?? string.Empty) + Indent;
			}
			else if (token == WriterToken.RuleEnd)
			{
				// The ?. keeps a null prefix null. A } with an empty prefix makes Substring throw.
				_indentPrefix = _indentPrefix?.Substring(0, _indentPrefix.Length - Indent.Length);
			}
		}

		#endregion
	}
}
