#region

using System;
using System.Collections.Generic;
using System.Linq;
using TranslationTool.CommandLine.CommandLineParser;

#endregion

namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    ///     A parser to split the command-line on the passed-in knownParams
    /// </summary>
    public class CmdLineParser
    {
        #region Public methods

        /// <summary>
        ///     Parses the passed-in arguments, givena list of known parameters
        /// </summary>
        /// <param name="cmdLineParams">An array of command-line arguments</param>
        /// <param name="knownParams">A list of known parameters</param>
        public static void Parse(string[] cmdLineParams, IList<CmdLineParam> knownParams)
        {
            if (cmdLineParams == null)
            {
                throw new ArgumentNullException("cmdLineParams");
            }

            if (knownParams == null)
            {
                throw new ArgumentNullException("knownParams");
            }

            // Empty input or no known parameters: nothing is set and no error is raised.
            if ((cmdLineParams.Length == 0) || (knownParams.Count == 0))
            {
                return;
            }

            // Process ALL command-line parameters
            string switchKey = null;
            CmdLineParam lastParam = null;
            foreach (var param in cmdLineParams)
            {
                // The first known parameter whose ProcessParam accepts the argument wins, so list
                // order matters when names overlap.
                var currParam = IsParam(knownParams, param);
                if (null != currParam)
                {
                    // Make sure we have value for the last parameter (if in case it has to have one)
                    if ((lastParam != null) && (lastParam.MustHaveValue == CmdLineParam.ParamValue.Required) &&
                        string.IsNullOrWhiteSpace(lastParam.Value))
                    {
                        throw new CommandLineParamException(1,
                            string.Format("No value for command line parameter {0} found", switchKey));
                    }

                    // Set last param
                    lastParam = currParam;
                    // Keeps the name as typed on the command line, for the error messages.
                    switchKey = currParam.FoundName;
                }
                else if ((null != lastParam) && !string.IsNullOrWhiteSpace(param) && param[0] != '-')
                {
                    // Reached only for a non-blank argument that does not start with '-' and
                    // follows a switch. A second value is an error, and so is a value for a
                    // Forbidden switch.
                    if (!string.IsNullOrWhiteSpace(lastParam.Value))
                    {
                        throw new CommandLineParamException(1,
                            string.Format("Command line parameter {0} already has a value", switchKey));
                    }
                    else if (lastParam.MustHaveValue == CmdLineParam.ParamValue.Forbidden)
                    {
                        throw new CommandLineParamException(1,
                            string.Format("Command line parameter {0} cannot have any value", switchKey));
                    }

                    lastParam.Value = param;

                    // A leading separator is stripped. With '=' as separator, "-o" "=out.txt"
                    // gives "out.txt".
                    if (lastParam.ValueSeparator != CmdLineParam.ValueAssignment.None && param[0] == (char)lastParam.ValueSeparator)
                    {
                        lastParam.Value = param.Substring(1);
                    }
                }
                else
                {
                    // Also reached for a blank argument, for an unrecognised '-' argument, and for
                    // any value before the first switch.
                    throw new CommandLineParamException(1, string.Format("Unknown parameter: {0}", param));
                }
            }

            // Make sure we have value for the final parameter (if in case it has to have one)
            if ((lastParam != null) && (lastParam.MustHaveValue == CmdLineParam.ParamValue.Required) &&
                string.IsNullOrWhiteSpace(lastParam.Value))
            {
                throw new CommandLineParamException(1,
                    string.Format("No value for command line parameter {0} found", switchKey));
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        ///     Determines whether the passed-in string is a command-line parameter or not
        /// </summary>
        /// <param name="knownParams"></param>
        /// <param name="cmdLineParam"> </param>
        /// <returns></returns>
        private static CmdLineParam IsParam(IEnumerable<CmdLineParam> knownParams, string cmdLineParam)
        {
            return knownParams.FirstOrDefault(param => param.ProcessParam(cmdLineParam));
        }

        #endregion
    }
}
