/*
 * Queries processes and roles and sets the current roles. The annotations declare which results
 * may be null.
 */
using update.Lib.Contracts.Annotations;

namespace update.Crm.Core.Contracts
{
    public interface IProcessesAndRoles
    {
        /// <summary>
        /// CanBeNull: callers must handle a null result here and on the other process getters.
        /// </summary>
        [CanBeNull]
        Process[] FindProcesses(FindProcessesOptions options);
        [CanBeNull]
        Process[] GetCurrentProcesses();
        [CanBeNull]
        ProcessAndState[] GetCurrentProcessesAndStates();
        [CanBeNull]
        Process GetProcess(string id);
        ProcessState GetAggregatedProcessState(string[] processIds);

        /// <summary>
        /// NotNull: role getters declare a non-null array.
        /// </summary>
        [NotNull]
        Role[] FindRoles(FindRolesOptions options);
        [NotNull]
        Role[] GetCurrentRoles();
        [NotNull]
        RepRole[] GetCurrentRepRoles();
        void SetCurrentRoles(string[] roleIds);
        [CanBeNull]
        Role GetRole(string roleId);
        bool IsCurrentRole(string roleId);
    }
}
