/*
 * Record reference extended with a float match score and two text values.
 */
namespace update.Crm.Core.Contracts;
public class MatchupResponse : RecordReference
{
	public float Score;

	public string Text1;

	public string Text2;
}
