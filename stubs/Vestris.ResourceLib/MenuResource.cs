// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): menu resources.
// A MENU template: a header, then each level's items, popups followed by their own items, MF_END on a level's last.
using System;
using System.Collections.Generic;
using System.IO;
using Vestris.ResourceLib.Kernel32;

namespace Vestris.ResourceLib
{
    public class MenuResource : Resource
    {
        public MenuResource() : base(ResourceTypes.RT_MENU)
        {
        }

        public MenuTemplate Menu { get; set; }

        /// <summary>
        /// This stub parses every template as a standard MENU template, whatever version the header
        /// gives. The real Vestris.ResourceLib reads a version-1 (MENUEX) template through its
        /// separate extended-template class instead.
        /// </summary>
        internal override void Read(BinaryReader reader)
        {
            var header = reader.ReadBytes(4);
            Menu = new MenuTemplate { Header = header, Extra = reader.ReadBytes(BitConverter.ToUInt16(header, 2)) };
            ReadItems(reader, Menu.MenuItems);
        }

        private static void ReadItems(BinaryReader reader, List<MenuTemplateItem> items)
        {
            ushort flags;
            do
            {
                flags = reader.ReadUInt16();
                var item = (flags & 0x10) != 0 ? new MenuTemplateItemPopup() : (MenuTemplateItem)new MenuTemplateItemCommand { MenuId = reader.ReadUInt16() };
                item.Flags = flags;
                item.MenuString = ReadString(reader);
                items.Add(item);
                if (item is MenuTemplateItemPopup)
                {
                    ReadItems(reader, (item as MenuTemplateItemPopup).SubMenuItems);
                }
            }
            while ((flags & 0x80) == 0);
        }

        internal override void Write(BinaryWriter writer)
        {
            writer.Write(Menu.Header);
            writer.Write(Menu.Extra);
            WriteItems(writer, Menu.MenuItems);
        }

        private static void WriteItems(BinaryWriter writer, List<MenuTemplateItem> items)
        {
            foreach (var item in items)
            {
                writer.Write(item.Flags);
                if (item is MenuTemplateItemCommand)
                {
                    writer.Write((item as MenuTemplateItemCommand).MenuId);
                }
                WriteString(writer, item.MenuString);
                if (item is MenuTemplateItemPopup)
                {
                    WriteItems(writer, (item as MenuTemplateItemPopup).SubMenuItems);
                }
            }
        }
    }

    public class MenuTemplate
    {
        internal byte[] Header, Extra;

        public List<MenuTemplateItem> MenuItems { get; } = new List<MenuTemplateItem>();
    }

    public abstract class MenuTemplateItem
    {
        internal ushort Flags;

        public string MenuString { get; set; }
    }

    public class MenuTemplateItemPopup : MenuTemplateItem
    {
        public List<MenuTemplateItem> SubMenuItems { get; } = new List<MenuTemplateItem>();
    }

    /// <summary>
    /// A command, or a separator (id 0, no text)
    /// </summary>
    public class MenuTemplateItemCommand : MenuTemplateItem
    {
        public ushort MenuId { get; set; }
    }
}
