using System;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Provides service methods for campaign and activity management.
    /// <para />
    /// Use <see cref="ISession.CreateCampaignMgmt"/> to create an instance of this interface.
    /// </summary>
    public interface ICampaignManagement
    {
        /// <summary>
        /// Deletes an activity and all child activities.
        /// </summary>
        /// <param name="recordId">Record id of the activity to delete.</param>
        void DeleteActivityWithDescendants(long recordId);

        /// <summary>
        /// Copies a campaign. Its activities are also copied.
        /// </summary>
        /// <param name="templateRecordReference">Record reference of the campaign to copy.</param>
        /// <param name="newStartDate">New start date of the copied campaign.</param>
        /// <returns>Record reference of the copied campaign.</returns>
        RecordReference CopyCampaign(RecordReference templateRecordReference, DateTime newStartDate);

        /// <summary>
        /// Copies a campaign. Its activities are also copied.
        /// </summary>
        /// <param name="templateRecordReference">Record reference of the campaign to copy.</param>
        /// <param name="newStartDate">New start date of the copied campaign.</param>
        /// <param name="parentRecordOfCopy">Record reference of the new copy's parent.</param>
        /// <returns>Record reference of the copied campaign.</returns>
        RecordReference CopyCampaign(RecordReference templateRecordReference, DateTime newStartDate, RecordReference parentRecordOfCopy);

        /// <summary>
        /// Copies a campaign. Its activities are also copied.
        /// </summary>
        /// <param name="templateRecordReference">Record reference of the campaign to copy.</param>
        /// <param name="newStartDate">New start date of the copied campaign.</param>
        /// <param name="parentRecordOfCopy">Parent record of the copy.</param>
        /// <param name="salesCycleRecord">Sales cycle associated with the campaign's copy, if any.</param>
        /// <returns>Record reference of the copied campaign.</returns>
        RecordReference CopyCampaign(RecordReference templateRecordReference, DateTime newStartDate, RecordReference parentRecordOfCopy, RecordReference salesCycleRecord);

        /// <summary>
        /// Executes all campaign activities. Checks if campaign should be executed. Only one execution can happen per day.
        /// </summary>
        /// <param name="request">The request profile.</param>
        /// <exception cref="ServerFaultException">May throw ServerFaultException with following ErrorCodes: CALCACT_NO_REFERENCE_DATE, EXEC_PERIOD_SHORTER_FREQUENCY</exception>
        void CalculateCampaign(CalculateCampaignRequest request);

        /// <summary>
        /// Computes the list of target persons for the given (child) activity.
        /// </summary>
        /// <param name="request">The request profile.</param>
        void CalculateActivity(CalculateActivityRequest request);

        /// <summary>
        /// Executes the given (child) activity; even if the target person list is empty.
        /// </summary>
        /// <param name="request">The request profile.</param>
        void ExecuteActivity(ExecuteActivityRequest request);
    }
}
