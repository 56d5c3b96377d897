/*
 * Base class for exceptions that carry a numeric code, which ProcessCommands logs and returns as
 * the exit code.
 */
using System;

namespace TranslationTool.CommandLine
{
    internal abstract class ExceptionBase : Exception
    {
        protected ExceptionBase(int errCode, string message)
            : base(message)
        {
            ErrorCode = errCode;
        }

        public int ErrorCode { get; private set; }
    }
}
