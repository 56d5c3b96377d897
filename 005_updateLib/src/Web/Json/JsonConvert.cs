namespace update.Lib.Web.Json
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Converts JSON values to the types that JSON has no form for, as the serializers write them.
    /// </summary>
    public static class JsonConvert
    {
        /// <summary>
        /// Converts an ISO 8601 date and time (the round-trip form "o") to a <see cref="DateTime"/>.
        /// </summary>
        public static DateTime ToDateTime(string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// Converts a time span in the invariant form ([-][d.]hh:mm:ss[.fffffff]) to a <see cref="TimeSpan"/>.
        /// </summary>
        public static TimeSpan ToTimeSpan(string value)
        {
            return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the name (any case) or the number of a member of the enumeration <paramref name="type"/> to that member.
        /// </summary>
        public static object ToEnum(Type type, object value)
        {
            var name = value as string;
            return name != null ? Enum.Parse(type, name, true) : Enum.ToObject(type, value);
        }
    }
}
