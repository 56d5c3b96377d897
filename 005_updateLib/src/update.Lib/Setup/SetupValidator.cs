/*
 * Runs the setup checks listed by assembly-level ExportAttribute entries named "SetupValidator" in
 * every loaded assembly and gathers their issues into one list ordered by severity. Exceptions
 * from creating or running a check, together with their inner exceptions, become critical issues
 * instead of stopping the run.
 */
namespace update.Lib.Setup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using update.Lib.Collections;
    using update.Lib.Contracts;
    using update.Lib.Contracts.Annotations;
    using update.Lib.Contracts.Setup;

    public static class SetupValidator
    {
        /// <summary>
        /// Each attribute's Contract type is created through its parameterless constructor and
        /// given baseDirectory. If that fails, including when the type does not implement
        /// ISetupValidator, the failure is recorded as issues and the next attribute is tried.
        /// </summary>
        [NotNull]
        public static IList<SetupIssue> Validate([NotNull] string baseDirectory)
        {
            if (baseDirectory == null)
                throw new ArgumentNullException(nameof(baseDirectory));

            var setupIssues = new List<SetupIssue>();

            // search all setup validators
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                var exportedAttributes = (ExportAttribute[])assembly.GetCustomAttributes(typeof(ExportAttribute), false);
                if (exportedAttributes.Length == 0)
                    continue;

                foreach (var attribute in exportedAttributes.Where(ea => ea.Name == @"SetupValidator"))
                {
                    try
                    {
                        // create validator instance
                        var setupValidator = (ISetupValidator)Activator.CreateInstance(attribute.Contract);
                        setupIssues.AddRange(setupValidator.Execute(baseDirectory));
                    }
                    catch (Exception ex)
                    {
                        setupIssues.AddRange(ToSetupIssues(ex));
                    }
                }
            }

            // sort by severity
            setupIssues.Sort(new DelegateComparer<SetupIssue>(CompareBySeverity));

            return setupIssues;
        }

        /// <summary>
        /// Adds one critical issue per exception along the InnerException chain, outermost first; a
        /// null exception gives an empty list. A ReflectionTypeLoadException is followed by its
        /// loader exceptions. A loader exception is dropped only when its message and details equal
        /// those of the loader issue added just before it, so repeats that are not adjacent remain.
        /// </summary>
        [NotNull]
        public static IList<SetupIssue> ToSetupIssues(Exception ex)
        {
            var setupIssues = new List<SetupIssue>();
            if (ex == null)
                return setupIssues;

            // add exception
            while (ex != null)
            {
                setupIssues.Add(new SetupIssue(Severity.Critical, ex.Message, ex.ToString()));

                // ReflectionTypeLoadException?
                if (ex is System.Reflection.ReflectionTypeLoadException rTypeLoadEx)
                {
                    // output LoaderExceptions
                    SetupIssue lastLoaderSetupIssue = null;
                    foreach (Exception loaderException in rTypeLoadEx.LoaderExceptions)
                    {
                        var loaderSetupIssue = new SetupIssue(Severity.Critical, loaderException.Message, loaderException.ToString());
                        if (lastLoaderSetupIssue != null
                         && string.CompareOrdinal(loaderSetupIssue.Text, lastLoaderSetupIssue.Text) == 0
                         && string.CompareOrdinal(loaderSetupIssue.AdditionalInfo, lastLoaderSetupIssue.AdditionalInfo) == 0)
                            continue;

                        setupIssues.Add(loaderSetupIssue);

                        lastLoaderSetupIssue = loaderSetupIssue;
                    }
                }

                ex = ex.InnerException;
            }

            return setupIssues;
        }

        /// <summary>
        /// Equal severities compare as 0, Unspecified sorts after every other value, and otherwise
        /// the smaller underlying Severity value sorts first.
        /// </summary>
        private static int CompareBySeverity(SetupIssue issue1, SetupIssue issue2)
        {
            if (issue1.Severity == issue2.Severity)
                return 0;
            if (issue1.Severity == Severity.Unspecified)
                return 1;
            if (issue2.Severity == Severity.Unspecified)
                return -1;
            return issue1.Severity < issue2.Severity ? -1 : 1;
        }
    }
}
