namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// The result of a job that reads a multidimensional cursor (<see cref="IReadCursorMD.CreateJob"/>).
    /// </summary>
    public interface IReadCursorMDResult
    {
    }
}
