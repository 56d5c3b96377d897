// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): dialog resources.
using System.Collections.Generic;

namespace Vestris.ResourceLib
{
    public class DialogResource : Resource
    {
        public DialogTemplateBase Template { get; set; }
    }

    public class DialogTemplateBase
    {
        public string Caption { get; set; }

        public List<DialogTemplateControlBase> Controls { get; } = new List<DialogTemplateControlBase>();
    }

    public abstract class DialogTemplateControlBase
    {
        /// <summary>
        /// The control's caption (its text, or the id of a resource)
        /// </summary>
        public ResourceId CaptionId { get; set; }
    }

    /// <summary>
    /// A control of a DIALOG template (16-bit id)
    /// </summary>
    public class DialogTemplateControl : DialogTemplateControlBase
    {
        public short Id { get; set; }
    }

    /// <summary>
    /// A control of a DIALOGEX template (32-bit id)
    /// </summary>
    public class DialogExTemplateControl : DialogTemplateControlBase
    {
        public int Id { get; set; }
    }
}
