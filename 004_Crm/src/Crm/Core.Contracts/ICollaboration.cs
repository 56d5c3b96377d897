/*
 * Collaboration operations: recurring-field checks, collision checks, escalation updates and
 * calendar building.
 */
namespace update.Crm.Core.Contracts
{
    public interface ICollaboration
    {
        bool IsRecurringField(string infoAreaId, int fieldId);
        /// <summary>
        /// Returns references to the records that the options describe as colliding.
        /// </summary>
        RecordReference[] CheckCollision(CheckCollisionOptions options);
        void UpdateEscalations(UpdateEscalationRequest request);
        void BuildCalendars(BuildCalendarsOptions options);
    }
}
