using System;
using System.Text.RegularExpressions;
using System.Xml;

namespace update.Lib.Logging
{
    /// <summary>
    /// Filters messages based on their facility and log level.
    /// </summary>
    public class LogFilter : IIsLogged
    {
        /// <summary>
        /// Creates new instance of <see cref="LogFilter"/>.
        /// </summary>
        public LogFilter() {
            // This is the default until Load reads a level or a caller sets one.
            LogLevel = LogLevel.Debug;
        }

        /// <summary>
        /// Gets or sets the log level, all log messages with lower or the same level
        /// will be written, all messages with higher log level will not be written,
        /// unless they are flagged with <see cref="LogFacility.IgnoreLogLevel"/>.
        /// </summary>
        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// Gets or sets the log level that overrides the original value
        /// set by the <see cref="LogLevel"/> property. If this property
        /// is null, <see cref="LogLevel"/> value is used.
        /// </summary>
        public LogLevel? LogLevelOverride { get; set; }

        /// <summary>
        /// A regular expression that defines the facilities that should <strong>not</strong> be logged.
        /// <para>
        /// Note: This takes precedence before <see cref="IncludeFacilities"/>.</para>
        /// </summary>
        public Regex ExcludeFacilities { get; set; }

        /// <summary>
        /// A regular expression that defines the messages that should <strong>not</strong> be logged.
        /// </summary>
        public Regex ExcludeMessages { get; set; }

        /// <summary>
        /// A regular expression that matches the facilities names that should be logged. Null ot empty
        /// string represents a regular expression that matches everything.
        /// <para>
        /// Note: The filter matches the facilities in this way: <c>IncludeFacilities.IsMatch,
        /// (CurrentFacility.ToString())</c>.</para>
        /// </summary>
        public Regex IncludeFacilities { get; set; }

        /// <summary>
        /// A regular expression that matches the messages that should be logged.
        /// </summary>
        public Regex IncludeMessages { get; set; }

        /// <summary>
        /// Gets the current log level.
        /// </summary>
        private LogLevel CurrentLogLevel {
            get {
                // When set, the override takes precedence. This lets the level change at runtime
                // without touching the value loaded from configuration.
                return LogLevelOverride.HasValue
                           ? LogLevelOverride.Value : LogLevel;
            }
        }

        /// <summary>
        /// Loads log configuration from the specified <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is <see langword="null"/>.</exception>
        public void Load(XmlElement node)
        {
            if (node == null) {
                throw new ArgumentNullException("node");
            }

            // 'logLevelDebug' wins when both attributes are present. Enum.Parse is case-sensitive
            // and throws on an unknown name.
            XmlAttribute attr = node.Attributes["logLevelDebug"] ?? node.Attributes["logLevel"];
            if (attr != null) {
                LogLevel = (LogLevel) Enum.Parse(typeof(LogLevel), attr.Value);
            }

            attr = node.Attributes["facilityFilter"];
            // All four regexes are reset on every Load, so reloading drops any filter that is
            // missing from the new configuration.
            IncludeFacilities = null;
            ExcludeFacilities = null;
            IncludeMessages = null;
            ExcludeMessages = null;
            // An empty attribute means no filter. Matching ignores case, so "Update" matches a
            // facility named "update".
            if (attr != null && !string.IsNullOrEmpty(attr.Value)) {
                IncludeFacilities = new Regex(
                    attr.Value, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
            }
            attr = node.Attributes["facilityFilterExclude"];
            if (attr != null && !string.IsNullOrEmpty(attr.Value)) {
                ExcludeFacilities = new Regex(
                    attr.Value, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
            }
            attr = node.Attributes["messageFilter"];
            if (attr != null && !string.IsNullOrEmpty(attr.Value)) {
                IncludeMessages = new Regex(
                    attr.Value, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
            }
            attr = node.Attributes["messageFilterExclude"];
            if (attr != null && !string.IsNullOrEmpty(attr.Value)) {
                ExcludeMessages = new Regex(
                    attr.Value, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
            }
        }

        /// <summary>
        /// Determines whether the log channel is able to write the message.
        /// </summary>
        /// <param name="facility">The facility of the message. If <see langword="null" />,
        /// <paramref name="logLevel" /> is ignored.</param>
        /// <param name="logLevel">The log level of the message.</param>
        /// <returns><see langword="true" /> if the log channel is able to write the message; otherwise, <see langword="false" />.</returns>
        public bool IsLogged(LogFacility facility, LogLevel logLevel)
        {
            LogLevel currentLogLevel = CurrentLogLevel;

            // first check the log level
            if (currentLogLevel == LogLevel.NoLogging) {
                return false;
            }
            // A message above the current level passes only when its facility sets IgnoreLogLevel.
            // A null facility is always rejected here.
            if (logLevel > currentLogLevel) {
                if (facility == null || !facility.IgnoreLogLevel) {
                    return false;
                }
            }
            // A message without a facility skips the Enabled and facility regex checks.
            if (facility == null) {
                return true;
            }
            // A disabled facility is rejected even when IgnoreLogLevel let it past the level
            // check.
            if (!facility.Enabled) {
                // really finished evaluating the message
                return false;
            }

            // second include/exclude facilities
            if (IncludeFacilities != null && !IncludeFacilities.IsMatch(facility.ToString())) {
                return false;
            }
            // Exclude is checked after include, so a name that both patterns match is still
            // rejected.
            if (ExcludeFacilities != null && ExcludeFacilities.IsMatch(facility.ToString())) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the log channel is able to write the message.
        /// </summary>
        /// <param name="message">The message to test.</param>
        /// <returns><see langword="true" /> if the log channel is able to write the message; otherwise, <see langword="false" />.</returns>
        public bool IsLogged(object message)
        {
            // A formatter that returns null suppresses the message.
            if (message == null) {
                return false;
            }
            // Non-string formatted messages always pass, because the message regexes only apply to
            // text.
            if (!(message is string)) {
                return true;
            }
            var s = (string) message;
            if (IncludeMessages != null && !IncludeMessages.IsMatch(s)) {
                return false;
            }
            if (ExcludeMessages != null && ExcludeMessages.IsMatch(s)) {
                return false;
            }

            return true;
        }
    }
}
