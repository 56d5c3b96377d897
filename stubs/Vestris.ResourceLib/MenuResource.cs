// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): menu resources.
using System.Collections.Generic;

namespace Vestris.ResourceLib
{
    public class MenuResource : Resource
    {
        public MenuTemplateBase Menu { get; set; }
    }

    public abstract class MenuTemplateBase
    {
    }

    public class MenuTemplate : MenuTemplateBase
    {
        public List<MenuTemplateItem> MenuItems { get; } = new List<MenuTemplateItem>();
    }

    public abstract class MenuTemplateItem
    {
        public string MenuString { get; set; }
    }

    public class MenuTemplateItemPopup : MenuTemplateItem
    {
        public List<MenuTemplateItem> SubMenuItems { get; } = new List<MenuTemplateItem>();
    }

    public class MenuTemplateItemCommand : MenuTemplateItem
    {
        public ushort MenuId { get; set; }
    }
}
