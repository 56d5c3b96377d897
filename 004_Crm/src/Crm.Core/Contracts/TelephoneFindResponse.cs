/*
 * Phone search result: the matched record references and a flag for similar results.
 */
namespace update.Crm.Core.Contracts;
/// <summary>
/// Internal
/// </summary>
public class TelephoneFindResponse
{
	public RecordReference[] Matches;
	public bool SimilarResults;
}
