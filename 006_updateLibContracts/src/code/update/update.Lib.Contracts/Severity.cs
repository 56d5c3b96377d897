/*
 * Severity levels where lower positive numbers are more severe, from Emergency 25 to Debug 400;
 * Off and Unspecified are negative.
 */
namespace update.Lib.Contracts {
    public enum Severity {
        Off = -2,
        Unspecified = -1,
        Success = 0,
        Emergency = 25,
        Alert = 50,
        Critical = 75,
        Error = 100,
        Warning = 200,
        Notice = 250,
        Info = 300,
        Debug = 400
    }
}
