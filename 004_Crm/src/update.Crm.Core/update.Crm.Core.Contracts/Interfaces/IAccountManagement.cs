namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Provides service methods for managing the MA-A1 account assignment list.
    /// <para />
    /// Use <see cref="IApplication.CreateSession"/> to create an instance of this interface.
    /// </summary>
    public interface IAccountManagement
    {
        /// <summary>
        /// Brings the A1 - MA assignments in the account management list up to date.
        /// </summary>
        void UpdateRepHierarchy();
    }
}
