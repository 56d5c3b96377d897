/*
 * Predefined error identifiers grouped by facility. Each nested static class holds one facility
 * string and builds its entries by passing that string and an integer code to ErrorUid.From. Every
 * group has an Unspecified entry, and Default and Wamp add numbered ones.
 */
namespace update.Lib.Contracts
{
    using System.Diagnostics.CodeAnalysis;

    public static class ErrorUids
    {
        /// <summary>
        /// The suppression keeps this a public nested class, so callers write paths such as
        /// ErrorUids.Default.NotFound.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public static class Default
        {
            /// <summary>
            /// Declared above the entries that use it, because static field initializers run in
            /// textual order; placed lower, the From calls would receive null.
            /// </summary>
            public static readonly string Facility = "update.Lib";

            /// <summary>
            /// Every facility uses int.MaxValue for its catch-all Unspecified code, well apart from
            /// the small numbered codes.
            /// </summary>
            public static readonly ErrorUid Unspecified = ErrorUid.From(Facility, int.MaxValue);
            public static readonly ErrorUid NotFound = ErrorUid.From(Facility, 1);
            public static readonly ErrorUid AccessDenied = ErrorUid.From(Facility, 2);
            public static readonly ErrorUid Aborted = ErrorUid.From(Facility, 3);
            public static readonly ErrorUid NotAuthenticated = ErrorUid.From(Facility, 4);
            public static readonly ErrorUid Setup = ErrorUid.From(Facility, 5);
            public static readonly ErrorUid Cryptography = ErrorUid.From(Facility, 6);
        }

        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public static class Log
        {
            public static readonly string Facility = "update.Lib.Log";

            public static readonly ErrorUid Unspecified = ErrorUid.From(Facility, int.MaxValue);
        }

        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
        public static class Settings
        {
            public static readonly string Facility = "update.Lib.Settings";

            /// <summary>
            /// Reads Default.Cryptography.Code instead of repeating a literal, pairing the Settings
            /// facility with whatever code that Default entry reports.
            /// </summary>
            public static readonly ErrorUid Cryptography = ErrorUid.From(Facility, Default.Cryptography.Code);
            public static readonly ErrorUid Unspecified = ErrorUid.From(Facility, int.MaxValue);
        }

        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public static class Parser
        {
            public static readonly string Facility = "update.Lib.Parser";

            public static readonly ErrorUid Unspecified = ErrorUid.From(Facility, int.MaxValue);
        }

        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "This type contains the error uids for the namespace. It's name SHOULD therefore match that of the namespace.")]
        public static class Reporting
        {
            public static readonly string Facility = "update.Lib.Reporting";

            public static readonly ErrorUid Unspecified = ErrorUid.From(Facility, int.MaxValue);
        }

        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "This type contains the error uids for the namespace. It's name SHOULD therefore match that of the namespace.")]
        public static class Wamp
        {
            /// <summary>
            /// The facility string includes ".Web", so unlike the other groups it does not simply
            /// append the class name to "update.Lib".
            /// </summary>
            public static readonly string Facility = "update.Lib.Web.Wamp";

            public static readonly ErrorUid Unspecified = ErrorUid.From(Facility, int.MaxValue);
            /// <summary>
            /// Wamp codes run from 2000 to 2002, apart from Default's codes 1 to 6.
            /// </summary>
            public static readonly ErrorUid ErrorMessage = ErrorUid.From(Facility, 2000);
            public static readonly ErrorUid InvalidArguments = ErrorUid.From(Facility, 2001);
            public static readonly ErrorUid InvalidProcedure = ErrorUid.From(Facility, 2002);
        }
    }
}
