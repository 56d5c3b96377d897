/*
 * A hosting environment that adds only a settable array of start parameters.
 */
using update.Lib.Contracts.Hosting;

namespace update.Lib.ComponentModel
{
    public class DefaultHostingEnvironment : HostingEnvironmentBase
    {
        public string[] StartParameters { get; set; }
    }
}
