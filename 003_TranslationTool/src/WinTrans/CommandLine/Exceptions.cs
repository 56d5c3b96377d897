/*
 * Declares three exception types for command-line handling, each forwarding its integer code and
 * message unchanged to ExceptionBase, so callers can tell failures apart by type as well as code.
 */
namespace TranslationTool.CommandLine
{
    class CommandLineParamException : ExceptionBase
    {
        public CommandLineParamException(int code, string msg)
            : base(code, msg)
        {
        }
    }
    
    class XmlNodeNotFoundException : ExceptionBase
    {
        public XmlNodeNotFoundException(int code, string msg) :
            base(code, msg)
        {
        }
    }

    class SubLanguageDesignerException : ExceptionBase
    {
        public SubLanguageDesignerException(int code, string msg) :
            base(code, msg)
        {
        }
    }
}
