namespace update.Lib.Web.Css.Sprites
{
	/// <summary>
	/// A rectangle of the <see cref="RectPacker"/>: a free area of the pack (<see cref="Id"/> -1) or, once
	/// a rectangle is packed into it, that rectangle's place, with the indices of the two areas that are
	/// left over beside and below it (<see cref="Children"/>, -1 for none).
	/// </summary>
	internal class Rect
	{
		#region Constructors

		public Rect(int x, int y, Size size, int id)
		{
			X = x;
			Y = y;
			Width = size.Width;
			Height = size.Height;
			Id = id;
			Children = new[] { -1, -1 };
		}

		public Rect(Rect rect)
			: this(rect.X, rect.Y, new Size(rect.Width, rect.Height), rect.Id)
		{
		}

		#endregion

		#region Properties

		public int X { get; set; }

		public int Y { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		/// <summary>
		/// Gets or sets the index of the size that this rectangle stands for; -1 for a free area.
		/// </summary>
		public int Id { get; set; }

		public bool Packed { get; set; }

		public bool Rotated { get; set; }

		public int Area
		{
			get { return Width * Height; }
		}

		public int[] Children { get; private set; }

		#endregion
	}
}
