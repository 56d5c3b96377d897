using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using update.Lib.Contracts;

namespace update.Crm.Core.Contracts;

/// <summary>
///   Error code helpers
/// </summary>
/// <remarks>
///   These methods will not check or throw for overflow!
/// </remarks>
public static class ErrorUids
{
    /// <summary>
    ///   Convert the value ErrorCode into an ErrorUid
    /// </summary>
    /// <param name="errorCode"> The error code. </param>
    /// <returns> The <see cref="ErrorUid" />. </returns>
    public static ErrorUid FromCoreErrorCode(ErrorCode errorCode) => ErrorUid.From(Default.Facility, Severity.Error, -(int)errorCode);

    /// <summary>
    ///   Convert the value errorCode into an ErrorUid
    /// </summary>
    /// <param name="errorCode"> The error code. </param>
    /// <returns> The <see cref="ErrorUid" />. </returns>
    public static ErrorUid FromCoreErrorCode(int errorCode) => ErrorUid.From(Default.Facility, Severity.Error, Math.Abs(errorCode));

    /// <summary>
    ///   Get the <see cref="ErrorCode" /> value from a CoreErrorCode id.
    /// </summary>
    /// <param name="errorUid"> The error UID. </param>
    /// <returns> The <see cref="ErrorCode" />. </returns>
    /// <exception cref="InvalidOperationException">errorUid does not refer to core error code</exception>
    public static ErrorCode GetCoreErrorCode(this ErrorUid errorUid)
    {
        // Only error uids whose facility begins with Default.Facility can be mapped back. This is
        // a prefix test under the current culture, so a facility that only extends
        // "update.Crm.Core" with more characters is accepted too.
        if (!errorUid.Facility.StartsWith(Default.Facility, StringComparison.CurrentCulture))
        {
            // Any other facility throws instead of returning a value, so a caller never receives
            // an ErrorCode built from another facility's number.
            throw new InvalidOperationException(string.Format(
                CultureInfo.InvariantCulture,
                "Method ToCoreErrorCode(...) only works for error uids from facility '{0}' but was called for facility '{1}'.",
                Default.Facility,
                errorUid.Facility));
        }

        // This reverses the sign flip in FromCoreErrorCode(ErrorCode): an ErrorCode whose int
        // value is -13 is stored as Code 13, and 13 comes back here as (ErrorCode)(-13). Uids from
        // the int overload lose their sign through Math.Abs, so both 13 and -13 passed there
        // return (ErrorCode)(-13). Code is not checked against the defined ErrorCode members.
        return (ErrorCode)(-errorUid.Code);
    }

    /// <summary>
    /// Facility is shared by both converters and by the predefined uids below. The predefined codes
    /// are non-negative, the same form the converters produce: Success is 0 and Unspecified is
    /// int.MaxValue. In the int converter, int.MinValue makes Math.Abs throw OverflowException.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1034:NestedTypesShouldNotBeVisible",
        Justification = "To ease finding error uids with intellisense by writing 'ErrorUids....'!")]
    public static class Default
    {
        /// <summary>
        ///   The <see cref="ErrorUid" /> facility name for this error.
        /// </summary>
        public const string Facility = "update.Crm.Core";

        /// <summary>
        ///   Convert the <see cref="ErrorCode" /> value into an <see cref="ErrorUid" />id.
        /// </summary>
        /// <param name="errorCode"> The error code. </param>
        /// <returns> The <see cref="ErrorUid" />. </returns>
        [Obsolete("Use version in outer class.")]
        public static ErrorUid FromCoreErrorCode(ErrorCode errorCode) => ErrorUids.FromCoreErrorCode(errorCode);

        /// <summary>
        ///   Convert the integer value errorCode into an <see cref="ErrorUid" />.
        /// </summary>
        /// <param name="errorCode"> The error code. </param>
        /// <returns> The <see cref="ErrorUid" />. </returns>
        [Obsolete("Use version in outer class.")]
        public static ErrorUid FromCoreErrorCode(int errorCode) => ErrorUids.FromCoreErrorCode(errorCode);

        #region Errors

        /// <summary>
        ///   Unspecified error (no error, no remarks, no args).
        /// </summary>
        public static readonly ErrorUid Unspecified = ErrorUid.From(Facility, 0x7fffffff);

        /// <summary>
        ///   Success
        /// </summary>
        public static readonly ErrorUid Success = ErrorUid.From(Facility, 0);

        /// <summary>
        ///   A requested element does not exist, e.g. some internal entity
        /// </summary>
        public static readonly ErrorUid NotFound = ErrorUid.From(Facility, 24);

        /// <summary>
        ///   Wrong password or (no or wrong login)
        /// </summary>
        /// <remarks>
        ///   Wrong password or (no or wrong login)
        /// </remarks>
        public static readonly ErrorUid InvalidLogin = ErrorUid.From(Facility, 13);

        /// <summary>
        ///   Password must be changed (policy)
        /// </summary>
        public static readonly ErrorUid PasswordExpired = ErrorUid.From(Facility, 19);

        /// <summary>
        ///   A new password is needed (policy)
        /// </summary>
        /// <remarks>
        ///   Cannot write user data, user must login first (can only happen within server without user input)
        /// </remarks>
        public static readonly ErrorUid Password = ErrorUid.From(Facility, 17);

        /// <summary>
        ///   An unhandled exception
        /// </summary>
        public static readonly ErrorUid Exception = ErrorUid.From(Facility, 99);

        /// <summary>
        ///   Version 2 of logon
        /// </summary>
        public static readonly ErrorUid Initialization2 = ErrorUid.From(Facility, 5);

        /// <summary>
        ///   Invalid XML passed
        /// </summary>
        public static readonly ErrorUid XmlInitializationFailed = ErrorUid.From(Facility, 74);

        /// <summary>
        ///   Maximum concurrent users exceeded
        /// </summary>
        public static readonly ErrorUid MaximumConcurrentUsersReached = ErrorUid.From(Facility, 65);

        /// <summary>
        ///   Initialization of the database failed
        /// </summary>
        public static readonly ErrorUid DatabaseInitialization = ErrorUid.From(Facility, 6);

        /// <summary>
        ///   Failed to initialize the user
        /// </summary>
        public static readonly ErrorUid InitUser = ErrorUid.From(Facility, 9);

        /// <summary>
        ///   No module right for this rep
        /// </summary>
        public static readonly ErrorUid NoLoginRightForModule = ErrorUid.From(Facility, 18);

        /// <summary>
        ///   You do not have exclusive access
        /// </summary>
        public static readonly ErrorUid ExclusiveLogOn = ErrorUid.From(Facility, 66);

        /// <summary>
        ///   You may not login since you have already a login in the selected module and only a single concurrent login is allowed.
        /// </summary>
        public static readonly ErrorUid NoConcurrentLoginAllowed = ErrorUid.From(Facility, 64);

        /// <summary>
        ///   A duplicate value for a unique field was detected
        /// </summary>
        /// <remarks>
        ///   A duplicate value for a unique field was detected
        /// </remarks>
        public static readonly ErrorUid DuplicateRecord = ErrorUid.From(Facility, 1002);

        /// <summary>
        ///   You or your administrator has blocked you
        /// </summary>
        /// <remarks>
        ///   You or your administrator has blocked you
        /// </remarks>
        public static readonly ErrorUid UserBlocked = ErrorUid.From(Facility, 63);

        #endregion
    }
}
