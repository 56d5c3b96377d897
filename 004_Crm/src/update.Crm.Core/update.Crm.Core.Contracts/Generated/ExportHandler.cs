namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Represents the method that handles an export event.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="args">Export event data.</param>
    public delegate void ExportHandler(object sender, ExportEventArgs args);
}
