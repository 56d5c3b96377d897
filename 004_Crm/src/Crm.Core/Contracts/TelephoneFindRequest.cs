using System.Linq;

namespace update.Crm.Core.Contracts;
/// <summary>
/// Describes a telephone find request.
/// </summary>
/// <remarks>
/// For searching you need to specify all fields if you need accurate search.
/// For fuzzy search only SearchFor must be set.
/// </remarks>
public class TelephoneFindRequest
{
	/// <summary>
	/// Selects the fuzzy mode named in the class remarks, where only SearchFor counts. Without it,
	/// fill in all prefix, area code, country code and own-number fields.
	/// </summary>
	public bool EnableFuzzySearch;

	/// <summary>
	/// Prefix for calling external (e.g. from within a company)
	/// </summary>
	public string ExternalCallPrefix;

	/// <summary>
	/// The type of the search
	/// </summary>
	public TelephoneFindType FindType;

	/// <summary>
	/// International call prefix for calling outside this country
	/// </summary>
	public string InternationalCallPrefix;

	/// <summary>
	/// National call prefix for calling inside this country
	/// </summary>
	public string NationalCallPrefix;

	/// <summary>
	/// Own area code (As an example: 044 is the area code for Zurich, Switzerland)
	/// </summary>
	public string OwnAreaCode;

	/// <summary>
	/// The country code of the current users phone number (As an example: 41 is the country code for Switzerland)
	/// </summary>
	public string OwnCountryCode;

	/// <summary>
	/// Own phone number
	/// </summary>
	public string OwnPhoneNumber;

	/// <summary>
	/// The raw telephone number that's being searched for
	/// </summary>
	/// <remarks>
	/// Cleaning is done by the TelephoneFind method
	/// </remarks>
	public string SearchFor;
}
