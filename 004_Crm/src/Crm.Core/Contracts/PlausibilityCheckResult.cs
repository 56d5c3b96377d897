/*
 * Adds no members to TriggerResult; it only gives plausibility checks their own result type.
 */
namespace update.Crm.Core.Contracts;
public class PlausibilityCheckResult : TriggerResult
{
}
