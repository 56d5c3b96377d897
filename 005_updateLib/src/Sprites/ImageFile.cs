/*
 * Pairs a loaded image with its file path, frame number and CSS style name, and reports its pixel
 * size through ISized, giving zero width and height while no image is set.
 */
using System;
using System.Drawing;
using System.IO;

namespace update.Lib.Web.Css.Sprites
{
	public class ImageFile : ISized
	{
		#region Properties

		public string FileName { get; set; }

		public string BaseName
		{
			get { return Path.GetFileName(FileName); }
		}

		public Image Image { get; set; }

		public int Frame { get; set; }

		public string CssStyleName { get; set; }

		public int Width
		{
			get { return Image == null ? 0 : Image.Width; }
		}

		public int Height
		{
			get { return Image == null ? 0 : Image.Height; }
		}

		#endregion

		#region Object Overrides

		public override string ToString()
		{
			return BaseName;
		}

		#endregion
	}
}
