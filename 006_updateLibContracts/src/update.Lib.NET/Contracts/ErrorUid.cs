/*
 * Error key made of facility, severity and code. Identity is facility and code only: equality and
 * hashing leave severity out, and the facility compares ignoring case, with null read as empty.
 */
namespace update.Lib.Contracts
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Identifies an error by the facility that raised it and a code within that facility.
    /// </summary>
    [Serializable]
    public struct ErrorUid : IEquatable<ErrorUid>
    {
        private readonly string _facility;
        private readonly Severity _severity;
        private readonly int _code;

        /// <summary>
        /// Uses the default facility, the largest int code and the Error severity that From sets.
        /// </summary>
        public static readonly ErrorUid Unspecified = From(ErrorUids.Default.Facility, int.MaxValue);

        private ErrorUid(string facility, Severity severity, int code)
        {
            _facility = facility;
            _severity = severity;
            _code = code;
        }

        /// <summary>
        /// Null is read as empty, so a default ErrorUid compares, hashes and prints like one with
        /// an empty facility.
        /// </summary>
        public string Facility { get { return _facility ?? string.Empty; } }

        public Severity Severity { get { return _severity; } }

        public int Code { get { return _code; } }

        public static ErrorUid From(string facility, int code)
        {
            // Defaults the severity to Error.
            return From(facility, Severity.Error, code);
        }

        public static ErrorUid From(string facility, Severity severity, int code)
        {
            return new ErrorUid(facility, severity, code);
        }

        public static bool operator ==(ErrorUid left, ErrorUid right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ErrorUid left, ErrorUid right)
        {
            return !left.Equals(right);
        }

        public bool Equals(ErrorUid other)
        {
            // Two ids that differ only in severity are equal.
            return _code == other._code && string.Equals(Facility, other.Facility, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is ErrorUid && Equals((ErrorUid)obj);
        }

        public override int GetHashCode()
        {
            // XOR of the case-insensitive facility hash and the code, matching Equals.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Facility) ^ _code;
        }

        public override string ToString()
        {
            // Invariant culture keeps the code's digits fixed; From("Mail", 12) prints "Mail:12".
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", Facility, _code);
        }
    }
}
