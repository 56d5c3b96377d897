/*
 * Request carrying query XML, a row limit and the rep id to act on behalf of.
 */
namespace update.Crm.Core.Contracts
{
    public class ExecuteQueryRequest
    {
        public int OnBehalfOfRepId { set; get; }

        public int MaxRows { set; get; }

        /// <summary>
        /// Query definition.
        /// </summary>
        public string QueryXml { set; get; }
    }
}
