/*
 * Adds a session id column and a thread id column to the default log line for web hosts. Create
 * reads two extra XML attributes after the base settings. The base Format calls the AppendSpecials
 * hook after its standard columns and before the message, and that hook writes both columns. When
 * originalSessionId is enabled, the session id comes from the ASP.NET session. Otherwise, or when
 * that gives nothing, it comes from the library's current session service container.
 */
using System;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

using update.Lib.ComponentModel;
using update.Lib.Contracts;
using update.Lib.Contracts.Sessions;
using update.Lib.Extensions;
using update.Lib.Logging.Formatters;

namespace update.Lib.Logging.Formatters
{
    /// <summary>
    /// Defines a default formatter for logged messages, but adds information
    /// related to an ASP .NET context and session.
    /// </summary>
    public class WebLogFormatter : DefaultLogFormatter
    {
        /// <summary>A flag indicating whether SessionId shall be logged..</summary>
        private bool _logSessionId = true;

        /// <summary>A flag indicating whether OriginalSessionId shall be logged..</summary>
        private bool _logOriginalSessionId;

        /// <summary>Creates log writer.</summary>
        /// <param name="nodeFormatter">The XML node.</param>
        public override void Create(XmlNode nodeFormatter)
        {
            // The base runs first because it checks the node and requires a non-empty name
            // attribute, so a missing name throws before any web attributes are read.
            base.Create(nodeFormatter);

            if (nodeFormatter.Attributes == null)
            {
                return;
            }

            XmlAttribute logSessionId = nodeFormatter.Attributes["logSessionId"];
            // An absent or empty value keeps the default of true, and any other text that is not a
            // boolean makes Boolean.Parse throw FormatException.
            if (logSessionId != null && !string.IsNullOrEmpty(logSessionId.Value))
            {
                _logSessionId = Boolean.Parse(logSessionId.Value);
            }

            // This defaults to false, so the ASP.NET session lookup is skipped unless this
            // attribute turns it on.
            XmlAttribute originalSessionId = nodeFormatter.Attributes["originalSessionId"];
            if (originalSessionId != null && !string.IsNullOrEmpty(originalSessionId.Value))
            {
                _logOriginalSessionId = Boolean.Parse(originalSessionId.Value);
            }
        }

        /// <summary>Appends any special properties.</summary>
        /// <param name="log">The log.</param>
        protected override void AppendSpecials(StringBuilder log)
        {
            base.AppendSpecials(log);

            // Both the SID and the TID columns depend on this flag, so turning it off drops the
            // thread id column too.
            if (_logSessionId)
            {
                string sessionId = null;

                if (_logOriginalSessionId)
                {
                    HttpContext context = HttpContext.Current;
                    if (context != null && context.Session != null)
                    {
                        sessionId = context.Session.SessionID;
                    }
                }

                // The value is still null when the flag is off, when there is no HTTP context or
                // session, or when the session has no id, and then the library session is tried.
                if(sessionId == null)
                {
                    var serviceContainer = Session.IsInitialized ? Session.Current : null;
                    if (serviceContainer != null)
                    {
                        // An ObjectDisposedException during the lookup leaves sessionId null, so
                        // the column falls back to "no session".
                        try
                        {
                            ISessionId sid = serviceContainer.TryGet<ISessionId>();
                            if (sid != null)
                            {
                                sessionId = sid.Id;
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                            // Ignore, probably session to soon..
                        }
                    }
                }

                // With no session found on managed thread 7, this writes "SID[no session];TID[7];"
                // just before the message.
                log.Append("SID[");
                log.Append(sessionId ?? "no session");
                log.Append("]");
                log.Append(Separator);

                log.Append("TID[");
                log.Append(Thread.CurrentThread.ManagedThreadId);
                log.Append("]");
                log.Append(Separator);
            }
        }
    }
}
