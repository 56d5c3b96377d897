#region

using System;
using System.Linq;

#endregion

namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    ///     Represents a single command-line parameter: name(s) and mandatory flag
    /// </summary>
    public class CmdLineParam
    {
        #region Public enums

        /// <summary>
        ///     How the value relates to the option
        /// </summary>
        public enum ParamValue
        {
            Required,
            Optional,
            Forbidden,
            Ignored
        }

        /// <summary>
        ///     The separator between the command-line parameter and its value
        /// </summary>
        public enum ValueAssignment
        {
            /// <summary>
            /// Each member's value is its separator character, so ProcessParam compares a
            /// command-line character directly with the cast enum value.
            /// </summary>
            None = ' ',
            Equals = '=',
            Colon = ':'
        }

        #endregion

        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="paramIds">The short and long names of the command-line parameter (separated by semicolon (;))</param>
        /// <param name="mandatory">Whether the parameter must be found on the command-line or not</param>
        /// <param name="mustHaveValue">Whether the parameter must have its value on the command-line or not</param>
        /// <param name="separator">What separator to expect between the parameter and its value</param>
        /// <param name="helpText">A help text describing the command-line parameter</param>
        public CmdLineParam(CmdLineParamIds paramIds, bool mandatory, ParamValue mustHaveValue = ParamValue.Ignored,
            ValueAssignment separator = ValueAssignment.None, string helpText = "")
        {
            var name = CmdLineOption.GetValue(paramIds);
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Long or short name must be specified");
            }

            // Empty segments are dropped, so "o;;output" gives two names, while ";" gives none and
            // fails the check below.
            Names = name.Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries);
            if (Names == null || Names.Length == 0)
            {
                throw new ArgumentException(
                    "At least one or more semi-colon seperated names must be passed to the method");
            }

            Id = paramIds;
            Mandatory = mandatory;
            HelpText = helpText ?? string.Empty;
            Value = string.Empty;
            ValueSeparator = separator;
            MustHaveValue = mustHaveValue;
            FoundName = string.Empty;
        }

        #endregion

        #region Public constants

        /// <summary>
        ///     The space separator character
        /// </summary>
        public static char Space = ' ';

        /// <summary>
        ///     The equals separator character
        /// </summary>
        public static char Equal = '=';

        /// <summary>
        ///     The colon separator charecter
        /// </summary>
        public static char Colon = ':';

        #endregion

        #region Properties

        /// <summary>
        ///     The command-line parameter
        /// </summary>
        public CmdLineParamIds Id { get; private set; }

        /// <summary>
        ///     Whether this command-line parameter is mandatory or not
        /// </summary>
        public bool Mandatory { get; private set; }

        /// <summary>
        ///     The help text to display in the help block
        /// </summary>
        public string HelpText { get; private set; }

        /// <summary>
        ///     How the value relates to the option
        /// </summary>
        public ParamValue MustHaveValue { get; private set; }

        /// <summary>
        ///     The value separator
        /// </summary>
        public ValueAssignment ValueSeparator { get; private set; }

        /// <summary>
        ///     Contains the short and long names for this parameter
        /// </summary>
        private string[] Names { get; set; }

        #endregion

        #region Methods

        /// <summary>
        ///     Determines whether the passed paramater matches the switch (short or long name)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool ProcessParam(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return false;
            }

            foreach (var name in Names)
            {
                if (string.IsNullOrWhiteSpace(name))
                {
                    continue;
                }

                // A name matches only as a case-insensitive prefix at position 0; anything after
                // it must be the separator, or the name must be the whole argument.
                if (param.IndexOf(name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // A whole-argument match is a bare switch; Substring(param.Length) gives an
                    // empty Value.
                    if (param.Length == name.Length)
                    {
                        // A second occurrence of the same switch throws rather than overwriting
                        // the first value.
                        if (Exists)
                        {
                            throw new Exception(string.Format("Duplicated parameter: {0}", name));
                        }
                        Value = param.Substring(param.Length);
                        FoundName = name;
                        Exists = true;
                        return true;
                    }
                    // With ValueAssignment.None a longer argument never matches, so "-ofile" is
                    // not read as "-o" with value "file". Indexing at name.Length is in range
                    // because param is longer than name here.
                    if ((ValueSeparator != ValueAssignment.None) && (param[name.Length] == (char) ValueSeparator))
                    {
                        if (Exists)
                        {
                            throw new Exception(string.Format("Duplicated parameter: {0}", name));
                        }
                        FoundName = name;
                        // Skips the one separator character, e.g. "-o=out.dll" with name "-o"
                        // gives "out.dll".
                        Value = param.Substring(name.Length + 1);
                        Exists = true;
                        return true;
                    }
                }
            }
            return false;
        }

        public bool HasName(string name)
        {
            // Whole-name match only, unlike the prefix match in ProcessParam.
            return Names.Any(tmpName => tmpName.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Properties like value and whether the param was found

        /// <summary>
        ///     The command-line parameter's value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        ///     Whether the parameter's value exists on the command-line or not
        /// </summary>
        public bool Exists { get; set; }

        /// <summary>
        /// The alias that matched; empty until ProcessParam succeeds.
        /// </summary>
        public string FoundName { get; private set; }

        #endregion
    }
}
