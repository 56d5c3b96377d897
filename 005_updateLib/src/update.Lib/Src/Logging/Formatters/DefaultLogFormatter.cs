using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;

using update.Lib.ComponentModel;
using update.Lib.Contracts;
using update.Lib.Contracts.Exceptions;
using update.Lib.Contracts.Sessions;
using update.Lib.Extensions;
using update.Lib.Contracts.Services;
using System;

namespace update.Lib.Logging.Formatters
{
    /// <summary>
    /// Defines a default formatter for logged messages.
    /// </summary>
    public class DefaultLogFormatter : ILogFormatter, IDisposable
    {
        /// <summary>The singleton instance of this formatter.</summary>
        public static readonly DefaultLogFormatter Default = new DefaultLogFormatter { Name = "$Default" };

        /// <summary>The date time format for logging.</summary>
        protected static readonly DateTimeFormatInfo DateTimeFormat = new DateTimeFormatInfo { ShortDatePattern = "yyyy.MM.dd;HH:mm:ss" };
        
        /// <summary>The separator between columns.</summary>
        protected const string Separator = ";";

        /// <summary>The time ticks of last formatted entry in milliseconds.</summary>
        private int _lastTicks;

        /// <summary>The date time format for logging.</summary>
        private static readonly DateTimeFormatInfo _dateTimeFormatWithMillis = new DateTimeFormatInfo { ShortDatePattern = "yyyy.MM.dd;HH:mm:ss.fff" };

        /// <summary>The CPU load counter.</summary>
        private PerformanceCounter _cpuCounter;

        /// <summary>The id of the current process.</summary>
        private readonly int _processId = -1;

        /// <summary>Initializes a new instance of the <see cref="DefaultLogFormatter" /> class.</summary>
        public DefaultLogFormatter()
        {
            // LogMemory and LogThreadId are not set here, so they stay false along with LogMillis
            // and LogUser.
            LogDate = true;
            LogMillis = false;
            LogException = true;
            LogFacility = true;
            LogLevelFormat = LogEnumValueFormat.Name;
            LogTicks = true;
            LogProcessId = true;
            LogUser = false;

            // The process id is read once because it cannot change for the life of the process.
            _processId = Process.GetCurrentProcess().Id;
            // This gives a baseline, so the first entry's tick delta is the time since
            // construction.
            _lastTicks = Environment.TickCount;
        }

        #region ILogFormatter Members

        /// <summary>Gets or sets a value indicating whether date shall be logged.</summary>
        /// <value>A <see cref="bool"/> value indicating whether to log date or not.</value>
        public bool LogDate
        {
            get;
            set;
        }

        /// <summary>Gets or sets a value indicating whether milliseconds shall be logged.</summary>
        /// <value>A <see cref="bool"/> value indicating whether to log milliseconds or not.</value>
        public bool LogMillis
        {
            get;
            set;
        }

        /// <summary>Gets or sets a value indicating whether exceptions shall be logged.</summary>
        /// <value>A <see cref="bool"/> value indicating whether to log exceptions or not.</value>
        public bool LogException
        {
            get;
            set;
        }

        /// <summary>Gets or sets a value indicating whether facility name shall be logged.</summary>
        /// <value>A <see cref="bool"/> value indicating whether to log facility names or not.</value>
        public bool LogFacility
        {
            get;
            set;
        }

        /// <summary>Gets or sets format to log the <see cref="LogLevel"/>.</summary>
        public LogEnumValueFormat LogLevelFormat
        {
            get;
            set;
        }

        /// <summary>Gets or sets a value indicating whether memory shall be logged.</summary>
        /// <value>A <see cref="bool"/> value indicating whether to log memory usage or not.</value>
        public bool LogMemory
        {
            get;
            set;
        }

        /// <summary>Gets or sets a value indicating whether process id shall be logged.</summary>
        /// <value>A <see cref="bool"/> value indicating whether to log process id or not.</value>
        public bool LogProcessId
        {
            get;
            set;
        }

        /// <summary>Gets or sets a value indicating whether thread id shall be logged.</summary>
        /// <value>A <see cref="bool"/> value indicating whether to log thread id or not.</value>
        public bool LogThreadId
        {
            get;
            set;
        }

        /// <summary>Gets or sets a value indicating whether time ticks shall be logged.</summary>
        /// <value>A <see cref="bool"/> value indicating whether to log time ticks or not.</value>
        public bool LogTicks
        {
            get;
            set;
        }

        /// <summary>Gets a value indicating whether user shall be logged.</summary>
        /// <value>A <see cref="bool"/> value indicating whether to log user name or not.</value>
        public bool LogUser
        {
            get;
            set;
        }

        /// <summary>Gets the name.</summary>
        /// <value>The name.</value>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>Creates log writer.</summary>
        public virtual void Create(XmlNode nodeFormatter)
        {
            // Create() resets the tick baseline before any attribute is read.
            Requires.NotNull(nodeFormatter, "nodeFormatter");

            // Base setup..
            Create();

            // A node without attributes returns early. Name then stays unset and the defaults
            // apply.
            if (nodeFormatter.Attributes == null)
            {
                return;
            }

            XmlAttribute attr = nodeFormatter.Attributes["name"];
            // Only 'name' is required, and an empty value is rejected too. The other attributes
            // are optional. They are parsed in order, so a value that fails to parse leaves the
            // earlier ones applied.
            if (attr == null || attr.Value.Length <= 0)
            {
                throw new ArgumentException("Missing or empty attribute 'name'.", "nodeFormatter");
            }

            Name = attr.Value;

            attr = nodeFormatter.Attributes["logDate"];
            if (attr != null)
            {
                LogDate = Boolean.Parse(attr.Value);
            }

            attr = nodeFormatter.Attributes["logMillis"];
            if (attr != null)
            {
                LogMillis = Boolean.Parse(attr.Value);
            }

            attr = nodeFormatter.Attributes["logTicks"];
            if (attr != null)
            {
                LogTicks = Boolean.Parse(attr.Value);
            }

            attr = nodeFormatter.Attributes["logProcessId"];
            if (attr != null)
            {
                LogProcessId = Boolean.Parse(attr.Value);
            }

            attr = nodeFormatter.Attributes["logThreadId"];
            if (attr != null)
            {
                LogThreadId = Boolean.Parse(attr.Value);
            }

            attr = nodeFormatter.Attributes["logFacility"];
            if (attr != null)
            {
                LogFacility = Boolean.Parse(attr.Value);
            }

            attr = nodeFormatter.Attributes["logLevelFormat"];
            if (attr != null)
            {
                // Enum.Parse is case-sensitive here and also accepts numeric strings. An unknown
                // name throws ArgumentException.
                LogLevelFormat = (LogEnumValueFormat)Enum.Parse(typeof(LogEnumValueFormat), attr.Value);
            }

            attr = nodeFormatter.Attributes["logException"];
            if (attr != null)
            {
                LogException = Boolean.Parse(attr.Value);
            }

            attr = nodeFormatter.Attributes["logMemory"];
            if (attr != null)
            {
                LogMemory = Boolean.Parse(attr.Value);
            }

            // Processor load counter..
            if (_cpuCounter != null)
            {
                // The previous counter is always released. Reconfiguring therefore does not leak
                // it, and a missing or false 'logCpu' leaves no CPU column.
                _cpuCounter.Dispose();
                _cpuCounter = null;
            }

            attr = nodeFormatter.Attributes["logCpu"];
            if (attr != null)
            {
                bool logCpu = Boolean.Parse(attr.Value);
                if (logCpu)
                {
                    // If the counter cannot be opened or read, the CPU column is silently left out
                    // instead of failing configuration.
                    try
                    {
                        var cpuCounter = new PerformanceCounter
                        {
                            CategoryName = "Processor",
                            CounterName = "% Processor Time",
                            InstanceName = "_Total"
                        };

                        // The first NextValue of a rate counter returns 0. Priming it here makes
                        // the first logged value a real reading and surfaces access errors inside
                        // this try.
                        cpuCounter.NextValue();

                        _cpuCounter = cpuCounter;
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }

            // Logon user..
            attr = nodeFormatter.Attributes["logUser"];
            if (attr != null)
            {
                LogUser = Boolean.Parse(attr.Value);
            }
        }

        /// <summary>Formats the specified log entries into an <see cref="object" />.</summary>
        /// <param name="facility">The facility.</param>
        /// <param name="logLevel">The <see cref="LogLevel" />.</param>
        /// <param name="message">The message to be translated.</param>
        /// <returns>Translated categories by this formatter.</returns>
        public object Format(LogFacility facility, LogLevel logLevel, string message)
        {
            return Format(facility, logLevel, message, null);
        }

        /// <summary>Formats the specified log message.</summary>
        /// <param name="facility">The facility.</param>
        /// <param name="logLevel">The <see cref="LogLevel" />.</param>
        /// <param name="message">The message to be translated.</param>
        /// <param name="ex">The exception to be logged.</param>
        /// <returns>Translated message.</returns>
        public virtual object Format(LogFacility facility, LogLevel logLevel, string message, Exception ex)
        {
            // Every enabled column ends with Separator, so the message follows the last enabled
            // column directly. The column order is fixed by the order of the steps below.
            var log = new StringBuilder();

            // 1 - Timestamps..
            if (LogMillis)
            {
                // LogMillis takes precedence over LogDate. The pattern puts ';' between date and
                // time, so the timestamp fills two columns.
                log.Append(DateTime.Now.ToString("d", _dateTimeFormatWithMillis));
                log.Append(Separator);
            }
            else if (LogDate)
            {
                log.Append(DateTime.Now.ToString("d", DateTimeFormat));
                log.Append(Separator);
            }

            // 2- Ticks..
            if (LogTicks)
            {
                // Milliseconds since the previous entry formatted by this instance, right-aligned
                // in 8 characters. Example: last 1000, now 1250 gives "     250".
                int ticks = Environment.TickCount;
                log.AppendFormat("{0,8}", ticks - _lastTicks);
                _lastTicks = ticks;
                log.Append(Separator);
            }

            // 3 - Facilities..
            if (LogFacility)
            {
                // The left-aligned width keeps columns lined up. Longer values are not truncated.
                log.AppendFormat("{0,-20}", facility);
                log.Append(Separator);
            }

            // 4 - Level..
            if (LogEnumValueFormat.Name == LogLevelFormat)
            {
                log.AppendFormat("{0,-7}", logLevel);
                log.Append(Separator);
            }
            else if (LogEnumValueFormat.Value == LogLevelFormat)
            {
                // LogEnumValueFormat.Value writes the numeric level. Any other format writes no
                // level column.
                log.Append((int)logLevel);
                log.Append(Separator);
            }

            // Memory..
            if (LogMemory)
            {
                // Working set in bytes, right-aligned in 10 characters.
                log.AppendFormat("{0,10}", Environment.WorkingSet);
                log.Append(Separator);
            }

            // Process Id..
            if (LogProcessId)
            {
                log.AppendFormat("{0,8}", _processId);
                log.Append(Separator);
            }

            // Thread id..
            if (LogThreadId)
            {
                int threadId = Thread.CurrentThread.ManagedThreadId;
                log.AppendFormat("{0,8}", threadId);
                log.Append(Separator);
            }

            // The CPU column depends only on whether the counter was created. The float is padded
            // to 3 characters but not rounded.
            if (_cpuCounter != null)
            {
                log.AppendFormat("{0,-3}", _cpuCounter.NextValue());
                log.Append(Separator);
            }

            // Thread identity..
            if (LogUser)
            {
                // The separator is written even when no user is found, so the column count stays
                // stable.
                string user = GetUserName();
                if (user != null)
                {
                    log.Append(user);
                }

                log.Append(Separator);
            }

            // Subclass columns go after the standard columns and before the message.
            AppendSpecials(log);

            // 5.. - Message..
            log.Append(message);

            // ..last - exceptions..
            if (LogException && ex != null)
            {
                // The exception text starts on its own line after a trailing separator.
                log.AppendLine(Separator);
                AppendException(log, ex);
            }

            return log.ToString();
        }

        /// <summary>Creates this instance.</summary>
        public virtual void Create()
        {
            _lastTicks = Environment.TickCount;
        }

        #endregion

        /// <summary>Appends any special properties.</summary>
        /// <param name="log">The log.</param>
        protected virtual void AppendSpecials(StringBuilder log)
        {
        }

        /// <summary>Appends the exception.</summary>
        /// <param name="log">The log.</param>
        /// <param name="exception">The exception.</param>
        protected virtual void AppendException(StringBuilder log, Exception exception)
        {
            if (exception == null)
            {
                return;
            }

            log.Append(exception);

            // Append any extra properties..
            var boundaryException = exception as BusinessLogicException;
            // Both BusinessLogicException properties and Exception.Data are written when present,
            // each block starting on a new line.
            if (boundaryException != null && boundaryException.HasProperties)
            {
                log.AppendLine();
                AppendAdditionalProperties(log, boundaryException.Properties);
            }

            if (exception.Data.Count > 0)
            {
                log.AppendLine();
                AppendAdditionalProperties(log, exception.Data);
            }

            // The whole inner chain is walked because a ReflectionTypeLoadException may sit at any
            // level; its loader exceptions are appended one per line.
            while (exception != null)
            {
                var reflectionTypeLoadException = exception as ReflectionTypeLoadException;
                if (reflectionTypeLoadException != null)
                {
                    foreach (Exception loaderException in reflectionTypeLoadException.LoaderExceptions)
                    {
                        log.AppendLine();
                        log.Append(loaderException);
                    }
                }

                exception = exception.InnerException;
            }
        }

        /// <summary>Appends the additional properties.</summary>
        /// <param name="log">The log.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        private static void AppendAdditionalProperties(StringBuilder log, IEnumerable additionalProperties)
        {
            if (additionalProperties == null)
            {
                return;
            }

            // The foreach casts each item to DictionaryEntry, so a non-dictionary sequence throws
            // InvalidCastException.
            foreach (DictionaryEntry entry in additionalProperties)
            {
                log.AppendLine();
                log.Append(entry.Key);
                log.Append(": ");
                log.Append(entry.Value);
            }
        }

        /// <summary>Appends the additional properties.</summary>
        /// <param name="log">The log.</param>
        /// <param name="additionalProperties">The additional properties.</param>
        private static void AppendAdditionalProperties(StringBuilder log, IEnumerable<KeyValuePair<string, object>> additionalProperties)
        {
            if (additionalProperties == null)
            {
                return;
            }

            foreach (var item in additionalProperties)
            {
                log.AppendLine();
                log.Append(item.Key);
                log.Append(": ");
                log.Append(item.Value);
            }
        }

        /// <summary>Gets the name of the user.</summary>
        /// <returns>The name of the current user, or <c>null</c>.</returns>
        private static string GetUserName()
        {
            IServiceContainer services;

            // Returns null when there is no current session, no IPrincipalProvider, or no
            // principal.
            if (!Session.TryGetCurrent(out services))
            {
                return null;
            }

            IPrincipalProvider provider = services.TryGet<IPrincipalProvider>();
            if (provider == null)
            {
                return null;
            }

            System.Security.Principal.IPrincipal principal = provider.Principal;

            return principal != null ? principal.Identity.Name : null;
        }

        #region IDisposable pattern implementation

        /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
        public void Dispose()
        {
            // Repeated calls are harmless. The counter is the only resource released.
            if (_cpuCounter != null)
            {
                _cpuCounter.Dispose();
                _cpuCounter = null;
            }
        }

        #endregion
    }
}
