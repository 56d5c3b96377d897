namespace update.Lib.Web.Css.Sprites
{
	/// <summary>
	/// A width and a height in pixels: the size of a pack area or of a rectangle to pack.
	/// </summary>
	internal struct Size
	{
		public Size(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }

		public int Height { get; }
	}
}
