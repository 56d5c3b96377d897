using System;
using System.Collections.Generic;

namespace update.Crm.Core.Contracts.DataModel
{
    /// <summary>
    /// Contains a list of updates to perform on the configuration of a Crm.
    /// </summary>
    public class UpdateRequest
    {
        /// <summary>
        /// Info area changes applied to Version, or to the latest version when Version is null.
        /// </summary>
        public IList<InfoAreaUpdateRequest> InfoAreas;

        /// <summary>
        /// The optional version to apply the updates to. If not set, the latest version is used.
        /// </summary>
        public Version Version { get; set; }
    }
}
