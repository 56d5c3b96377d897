/*
 * Generates a root ticket by running a ticket compute request.
 */
namespace update.Crm.Core.Contracts
{
    public interface ITicket
    {
        ExecuteTicketComputeResponse GenerateRootTicket( ExecuteTicketComputeRequest request );
    }
}
