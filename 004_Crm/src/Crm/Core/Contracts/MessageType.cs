namespace update.Crm.Core.Contracts
{
    public enum MessageType
    {
        /// <summary>
        /// None is 0 and the default. The doc texts below can differ from the member names.
        /// </summary>
        None = 0,
        /// <summary>
        /// data error (minimum length of a field not reached)
        /// </summary>
        Trigger = 1,
        /// <summary>
        /// rights error
        /// </summary>
        Right = 2,
        /// <summary>
        /// workflow action result
        /// </summary>
        Workflow = 3,
    }
}
