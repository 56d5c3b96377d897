using System;

namespace update.Lib.Web.Css
{
    /// <summary>
    /// The error of the CSS lexer, parser and compiler: the message says where and what.
    /// </summary>
    public class CssException : Exception
    {
        public CssException(string message)
            : base(message)
        {
        }
    }
}
