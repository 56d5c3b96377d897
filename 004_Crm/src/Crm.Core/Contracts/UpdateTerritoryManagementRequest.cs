/*
 * Request naming the info area ids to process and the rep id to act for.
 */
namespace update.Crm.Core.Contracts
{
    public class UpdateTerritoryManagementRequest
    {
        public string[] InfoAreaIds { set; get; }
        public int OnBehalfOfRepId { set; get; }
    }
}
