using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using update.Lib.ComponentModel;
using update.Lib.Contracts;
using update.Lib.Contracts.Setup;
using update.Lib.Setup;
using Xunit;

[assembly: Export(typeof(Enterprise.Tests.SetupTests.SettingsFileValidator), Name = "SetupValidator")]
[assembly: Export(typeof(Enterprise.Tests.SetupTests.LogFolderValidator), Name = "SetupValidator")]

namespace Enterprise.Tests
{
    public class SetupTests : IDisposable
    {
        /// <summary>An installation needs a readable settings.xml.</summary>
        public sealed class SettingsFileValidator : ISetupValidator
        {
            public ICollection<SetupIssue> Execute(string baseDirectory)
            {
                string path = Path.Combine(baseDirectory, "settings.xml");
                // A missing file is only an Error.
                if (!File.Exists(path))
                    return new[] { new SetupIssue(Severity.Error, "settings.xml is missing.", path) };

                // Malformed XML throws here instead of returning an issue; the test expects
                // SetupValidator to report it as Critical with the XmlException text.
                new XmlDocument().Load(path);
                return new SetupIssue[0];
            }
        }

        /// <summary>Without a log folder nothing is logged.</summary>
        public sealed class LogFolderValidator : ISetupValidator
        {
            public ICollection<SetupIssue> Execute(string baseDirectory)
            {
                // A missing log folder is only a Warning, so setup can go on without it.
                return Directory.Exists(Path.Combine(baseDirectory, "log"))
                           ? new SetupIssue[0]
                           : new[] { new SetupIssue(Severity.Warning, "There is no log folder.", baseDirectory) };
            }
        }

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "setup-" + Guid.NewGuid().ToString("N"));

        public SetupTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SetupValidatorRunsTheExportedValidatorsAndSortsTheirIssuesBySeverity()
        {
            // Both exported validators run, and their issues come back ordered Error before
            // Warning.
            Assert.Equal(new[] { "Error: settings.xml is missing.", "Warning: There is no log folder." },
                         SetupValidator.Validate(_folder).Select(i => i.ToString()));

            File.WriteAllText(Path.Combine(_folder, "settings.xml"), "<settings>");
            IList<SetupIssue> issues = SetupValidator.Validate(_folder);
            // Critical sorts ahead of Warning.
            Assert.Equal(new[] { Severity.Critical, Severity.Warning }, issues.Select(i => i.Severity).ToArray());
            Assert.Contains("XmlException", issues[0].AdditionalInfo);

            Directory.CreateDirectory(Path.Combine(_folder, "log"));
            File.WriteAllText(Path.Combine(_folder, "settings.xml"), "<settings/>");
            // With a log folder and well-formed settings, no validator reports anything.
            Assert.Empty(SetupValidator.Validate(_folder));
        }

        [Fact]
        public void HostingEnvironmentThatFailsToStartReportsTheSetupIssues()
        {
            var failure = new InvalidOperationException("no database", new TimeoutException("server gone"));

            // Create must turn a failing start delegate into a SetupException that keeps the
            // original exception.
            var error = Assert.Throws<SetupException>(() => HostingEnvironment.Create(() => throw failure));

            Assert.Same(failure, error.InnerException);
            // Severity <= Error keeps Critical and Error, so Critical ranks below Error in the
            // enum. Each exception in the inner chain gives one Critical issue, outermost first.
            Assert.Equal(new[] { "Critical: no database", "Critical: server gone", "Error: settings.xml is missing." },
                         error.Issues.Where(i => i.Severity <= Severity.Error).Select(i => i.ToString()));
            // A failed start must leave no current environment behind.
            Assert.Null(HostingEnvironment.Current);
        }
    }
}
