namespace update.Crm.Core.Contracts.DataModel
{
    /// <summary>
    /// Contains a list of updates to for Crm configuration.
    /// </summary>
    public class UpdateResponse : UpdateRequest
    {
    }
}
