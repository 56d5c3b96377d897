using System.Collections.Generic;

namespace update.Crm.Core.Contracts.DataModel
{
    /// <summary>
    /// Contains the result of a find text query
    /// </summary>
    public class FindTextResponse
    {
        /// <summary>
        /// The text that was searched for / replaced.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// List of field-uids in which the text was found.
        /// </summary>
        public IList<CoreFieldUid> Usages { get; set; }
    }
}
