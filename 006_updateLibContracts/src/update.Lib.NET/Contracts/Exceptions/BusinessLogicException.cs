/*
 * An exception that carries an ErrorUid, an optional context object, an optional localized message
 * and a lazily created property bag. Constructors that take an ErrorUid either keep the given
 * message or build one from the uid, while the obsolete message-only constructors pass
 * ErrorUid.Unspecified. GetObjectData and the protected constructor exchange the uid under the key
 * "ErrorUid". ToString joins ToStringWithoutStackTrace with GetTypeAndStackTrace, and the latter
 * is also reused by ParseException.
 */
namespace update.Lib.Contracts.Exceptions
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Text;

    /// <summary>
    /// Represents an exception that is thrown when something bad happens.
    /// </summary>
    [Serializable]
    public class BusinessLogicException : Exception
    {
        /// <summary>
        /// This assumes the default instance constructor.
        /// </summary>
        public BusinessLogicException()
        { }

        /// <summary>
        /// Delegates to the ErrorUid overload with ErrorUid.Unspecified, so the message is kept but
        /// the uid is generic.
        /// </summary>
        [Obsolete("Use a constructor with ErrorUid parameter instead.")]
        public BusinessLogicException(string message)
            : this(ErrorUid.Unspecified, message)
        { }

        [Obsolete("Use a constructor with ErrorUid parameter instead.")]
        public BusinessLogicException(string message, Exception ex)
            : this(ErrorUid.Unspecified, message, ex)
        { }

        /// <summary>
        /// Deserialization constructor; it reads the value that GetObjectData stores under
        /// "ErrorUid". Context, LocalizedMessage and Properties are not written there, so after
        /// deserialization they are null and Properties starts empty.
        /// </summary>
        protected BusinessLogicException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
            ErrorUid = (ErrorUid)serializationInfo.GetValue("ErrorUid", typeof(ErrorUid));
        }

        /// <summary>
        /// The message is generated from the uid, e.g. "Business logic exception (X)." where X is
        /// the uid's string form, formatted with the invariant culture.
        /// </summary>
        public BusinessLogicException(ErrorUid errorUid)
            : base(string.Format(CultureInfo.InvariantCulture, "Business logic exception ({0}).", errorUid))
        {
            ErrorUid = errorUid;
        }

        public BusinessLogicException(ErrorUid errorUid, string message)
            : base(message)
        {
            ErrorUid = errorUid;
        }

        public BusinessLogicException(ErrorUid errorUid, string message, Exception ex)
            : base(message, ex)
        {
            ErrorUid = errorUid;
        }

        public BusinessLogicException(ErrorUid errorUid, Exception ex)
            : base(string.Format(CultureInfo.InvariantCulture, "Business logic exception ({0}).", errorUid), ex)
        {
            ErrorUid = errorUid;
        }

        public object Context { get; set; }

        public ErrorUid ErrorUid { get; private set; }

        public string LocalizedMessage { get; set; }

        /// <summary>
        /// This field stays null until Properties is first read, which lets HasProperties check for
        /// entries without allocating a dictionary.
        /// </summary>
        private volatile IDictionary<string, object> _properties;

        [Annotations.NotNull]
        public IDictionary<string, object> Properties
        {
            get
            {
                // The dictionary is created on first access, so the getter never returns null,
                // which matches the NotNull annotation.
                if (_properties == null)
                {
                    _properties = new Dictionary<string, object>();
                }

                return _properties;
            }
        }

        public bool HasProperties
        {
            get
            {
                // Returns false both when the dictionary was never created and when it exists but
                // is empty.
                return (_properties != null && _properties.Count > 0);
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorUid", ErrorUid);
        }

        public override string ToString()
        {
            return ToStringWithoutStackTrace() + ": " + GetTypeAndStackTrace();
        }

        /// <summary>
        /// Gives the error message and error uid, but not the stack trace.
        /// </summary>
        /// <returns>The error message and error uids.</returns>
        public string ToStringWithoutStackTrace()
        {
            // Prefers LocalizedMessage when it is non-empty and otherwise uses Message; e.g. an
            // empty LocalizedMessage with Message "Failed" gives "Failed (uid)".
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})",
                (string.IsNullOrEmpty(LocalizedMessage)) ? Message : LocalizedMessage, ErrorUid);
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        protected string GetTypeAndStackTrace()
        {
            // Starts with the runtime type's full name, so a subclass such as ParseException
            // reports its own type.
            StringBuilder buffer = new StringBuilder(GetType().ToString());

            Exception innerException = InnerException;

            if (innerException != null)
            {
                // The inner exception is appended through its own ToString, which nests its text
                // and stack trace inside this one.
                buffer.Append(" ---> ").Append(innerException);
                buffer.Append(Environment.NewLine);
                buffer.Append("  --- End of inner exception stack trace ---");
            }

            // StackTrace is null for an exception that was never thrown, and in that case only the
            // type and the inner part appear.
            if (StackTrace != null)
            {
                buffer.Append(Environment.NewLine).Append(StackTrace);
            }

            return buffer.ToString();
        }
    }
}
