namespace update.Lib.Web.Css.Sprites
{
	/// <summary>
	/// Something with a width and a height in pixels, as the <see cref="RectPacker"/> packs it.
	/// </summary>
	public interface ISized
	{
		int Width { get; }

		int Height { get; }
	}
}
