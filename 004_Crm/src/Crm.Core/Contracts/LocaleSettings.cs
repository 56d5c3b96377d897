namespace update.Crm.Core.Contracts;
/// <summary>
/// Settings linked with a user's selected language.
/// </summary>
/// <remarks>Setting all parameters to null default to empty strings which signals the server
/// to chose the application language's default formatting.</remarks>
public class LocaleSettings
{
	/// <summary>
	/// Name of a collation that can be used to sort database records.
	/// </summary>
	public string DatabaseSort;
	/// <summary>
	/// Enumerated date format.
	/// </summary>
	public DateFormatType DateFormat;
	/// <summary>
	/// Special date formatting flags.
	/// </summary>
	public DateFormatFlagsType DateFormatFlags;
	/// <summary>
	/// What character to use as date separator.
	/// </summary>
	public char DateSeparator;
	/// <summary>
	/// What character to use as the decimal separator or 0 for default.
	/// </summary>
	public char DecimalSeparator;
	/// <summary>
	/// The LCID or -1 for default.
	/// </summary>
	public int LCID;
	/// <summary>
	/// When true, 0 and 0.0 will not be changed to an empty string when formatting numbers and currencies for edit.
	/// </summary>
	public bool? PreserveZeroValues;
	/// <summary>
	/// What character to use as the thousand separator.
	/// </summary>
	public char ThousandSeparator;
	/// <summary>
	/// The time formatting flags.
	/// </summary>
	public TimeFormatFlagsType TimeFormatFlags;
	/// <summary>
	/// What character to use as time separator.
	/// </summary>
	public char TimeSeparator;
	/// <summary>
	/// Name of the time zone's standard (zero UTC offset) name.
	/// </summary>
	public string TimezoneStandardName;

	public LocaleSettings()
	{
		// LCID starts at -1, the documented marker for the default. The separators start as the
		// null char, which DecimalSeparator treats as the default. The strings start null, which
		// the server takes as empty and answers with the language's default formatting.
		LCID = -1;
	}
}
