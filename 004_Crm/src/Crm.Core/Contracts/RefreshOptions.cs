/*
 * Picks which areas to refresh, one boolean each, with All as a shortcut over the eleven flags.
 */
namespace update.Crm.Core.Contracts;
public class RefreshOptions
{
	public bool Catalogs;
	public bool Formats;
	public bool ProcessConfiguration;
	public bool Protocols;
	public bool Reps;
	public bool Roles;
	public bool Variables;
	public bool FieldHelp;
	public bool Configuration;
	public bool Labels;
	public bool CountryTable;

	public bool All
	{
		get
		{
			// True only when all eleven flags are set; one false flag makes All false.
			return (Catalogs && Formats && Protocols && Reps && Roles && ProcessConfiguration && Variables &&
					FieldHelp && Configuration && Labels && CountryTable);
		}
		set
		{
			// Writes the same value to all eleven flags; a new flag needs adding here and in the
			// getter.
			Catalogs = value;
			Formats = value;
			Protocols = value;
			Reps = value;
			Roles = value;
			ProcessConfiguration = value;
			Variables = value;
			FieldHelp = value;
			Configuration = value;
			Labels = value;
			CountryTable = value;
		}
	}
}
