// Stand-in for Vestris.ResourceLib (Win32 resource editing through kernel32): dialog resources.
// A DLGTEMPLATE or DLGTEMPLATEEX: its caption and its controls' ids and captions are read and written,
// every other field is kept as it was read.
using System;
using System.Collections.Generic;
using System.IO;
using Vestris.ResourceLib.Kernel32;

namespace Vestris.ResourceLib
{
    public class DialogResource : Resource
    {
        public DialogResource() : base(ResourceTypes.RT_DIALOG)
        {
        }

        public DialogTemplateBase Template { get; set; }

        internal override void Read(BinaryReader reader)
        {
            // Template is always a plain DialogTemplateBase in this stub, with Extended telling
            // the two layouts apart; Vestris.ResourceLib instead fills it with a DialogTemplate or
            // a DialogExTemplate.
            var template = Template = new DialogTemplateBase { Extended = reader.ReadUInt32() == 0xFFFF0001 };
            reader.BaseStream.Position = 0;
            template.Header = reader.ReadBytes(template.Extended ? 26 : 18);
            template.Menu = ReadId(reader);
            template.Class = ReadId(reader);
            template.Caption = ReadString(reader);
            // DS_SETFONT: point size (DLGTEMPLATEEX: weight, italic, charset too) and typeface
            if ((BitConverter.ToUInt32(template.Header, template.Extended ? 12 : 0) & 0x40) != 0)
            {
                template.Font = reader.ReadBytes(template.Extended ? 6 : 2);
                template.Typeface = ReadString(reader);
            }
            for (int i = BitConverter.ToUInt16(template.Header, template.Extended ? 16 : 8); i > 0; i--)
            {
                reader.BaseStream.Position = (reader.BaseStream.Position + 3) & ~3;
                var header = reader.ReadBytes(template.Extended ? 24 : 18);
                DialogTemplateControlBase control = template.Extended
                    ? new DialogExTemplateControl { Id = BitConverter.ToInt32(header, 20) }
                    : (DialogTemplateControlBase)new DialogTemplateControl { Id = BitConverter.ToInt16(header, 16) };
                control.Header = header;
                control.Class = ReadId(reader);
                control.CaptionId = ReadId(reader);
                control.Data = reader.ReadBytes(reader.ReadUInt16());
                template.Controls.Add(control);
            }
        }

        internal override void Write(BinaryWriter writer)
        {
            writer.Write(Template.Header);
            WriteId(writer, Template.Menu);
            WriteId(writer, Template.Class);
            WriteString(writer, Template.Caption);
            if (Template.Font != null)
            {
                writer.Write(Template.Font);
                WriteString(writer, Template.Typeface);
            }
            foreach (var control in Template.Controls)
            {
                while (writer.BaseStream.Position % 4 != 0)
                {
                    writer.Write((byte)0);
                }
                var header = (byte[])control.Header.Clone();
                if (control is DialogExTemplateControl)
                {
                    BitConverter.GetBytes((control as DialogExTemplateControl).Id).CopyTo(header, 20);
                }
                else
                {
                    BitConverter.GetBytes((control as DialogTemplateControl).Id).CopyTo(header, 16);
                }
                writer.Write(header);
                WriteId(writer, control.Class);
                WriteId(writer, control.CaptionId);
                writer.Write((ushort)control.Data.Length);
                writer.Write(control.Data);
            }
        }
    }

    public class DialogTemplateBase
    {
        internal bool Extended;
        internal byte[] Header, Font;
        internal ResourceId Menu, Class;
        internal string Typeface;

        public string Caption { get; set; }

        public List<DialogTemplateControlBase> Controls { get; } = new List<DialogTemplateControlBase>();
    }

    public abstract class DialogTemplateControlBase
    {
        internal byte[] Header, Data;
        internal ResourceId Class;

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
