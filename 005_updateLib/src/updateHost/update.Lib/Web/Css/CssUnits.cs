using System;
using System.Collections.Generic;

namespace update.Lib.Web.Css
{
    /// <summary>
    /// The units of CSS numbers: a unit that is not among them gets a warning from the <see cref="CssParser"/>.
    /// </summary>
    public static class CssUnits
    {
        /// <summary>The unit names (any case).</summary>
        public static readonly ICollection<string> Names = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            // relative lengths
            "em", "ex", "ch", "rem", "vw", "vh", "vmin", "vmax", "%",
            // absolute lengths
            "px", "cm", "mm", "in", "pt", "pc",
            // angles, times, frequencies, resolutions
            "deg", "grad", "rad", "turn", "s", "ms", "hz", "khz", "dpi", "dpcm", "dppx"
        };
    }
}
