namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Triggers the accommodation and topic evaluations for an event request.
    /// </summary>
    public interface IEventManagement
    {
        void CalculateEvaluationOfAccommodation(CalculateEventRequest request);
        void CalculateEvaluationOfTopic(CalculateEventRequest request);
    }
}
