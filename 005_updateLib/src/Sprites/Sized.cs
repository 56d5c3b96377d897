using System.Globalization;

namespace update.Lib.Web.Css.Sprites
{
	/// <summary>
	/// A width and a height to pack.
	/// </summary>
	internal class Sized : ISized
	{
		public Sized(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }

		public int Height { get; private set; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}x{1}", Width, Height);
		}
	}
}
