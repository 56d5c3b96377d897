/*
 * Packs rectangles into fixed-size bins stacked vertically. Each placement's Id is the input's
 * position. Pack sorts the sizes largest area first, then adds FitToSize bins one below another
 * and fills each. Fill puts the first unpacked rect that fits into a free area, and Split cuts the
 * leftover space into two child areas. AddPacksToList walks each bin's tree to collect the
 * placements. _rects and _packs are shared state, reset at the start of each Pack.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using update.Lib.Contracts.Annotations;

namespace update.Lib.Web.Css.Sprites
{
	internal class RectPacker
	{
		#region Fields

		/// <summary>
		/// Areas are kept in a flat list, and each Rect's Children are indices into it.
		/// </summary>
		private readonly IList<Rect> _packs = new List<Rect>();

		/// <summary>
		/// When space is cut, each placement's block is padded up to a multiple of this, and to at
		/// least this.
		/// </summary>
		public int GridSize = 16;

		private IList<Rect> _rects = new List<Rect>();

		#endregion

		#region Constructors

		public RectPacker()
		{
		}

		#endregion

		#region Properties

		public Size FitToSize { get; set; }

		#endregion

		#region Methods

		public void Pack([NotNull] IEnumerable<ISized> sizes, [NotNull] IList<Rect> packs)
		{
			Clear();
			var id = 0;

			foreach (ISized s in sizes)
			{
				// A size that fits no empty bin would make the loop below add bins forever.
				if (s.Width > FitToSize.Width || s.Height > FitToSize.Height)
					throw new ArgumentException(
						string.Format(CultureInfo.InvariantCulture, "All sizes must be <= the pack size. '{0}' is too large!", s));

				_rects.Add(new Rect(0, 0, new Size(s.Width, s.Height), id++));
			}

			// Fill takes the first fitting unpacked entry, so big rectangles are placed before
			// small ones fill the gaps.
			_rects = (from r in _rects
				orderby r.Area descending
				select r).ToList();

			var packIndices = new List<int>();

			// do packs as long as all rectangles haven't been packed
			var offsetY = 0;
			bool allPacked;
			// With no sizes, one empty bin is added and allPacked is true at once.
			do
			{
				// create initial pack
				var startPackIndex = _packs.Count;
				_packs.Add(new Rect(0, offsetY, FitToSize, -1));
				packIndices.Add(startPackIndex);

				Fill(startPackIndex);

				// check if everything is packed
				allPacked = true;
				for (var i = 0; i < _rects.Count && allPacked; ++i)
					if (!_rects[i].Packed)
						allPacked = false;

				// A second bin starts at Y = FitToSize.Height.
				offsetY += FitToSize.Height;
			} while (!allPacked);

			foreach (int packIndex in packIndices)
				AddPacksToList(packIndex, packs);
		}

		public void Clear()
		{
			_rects.Clear();
			_packs.Clear();
		}

		public void Fill(int packIndex)
		{
			AssertPackValid(packIndex);

			Rect p = _packs[packIndex];

			foreach (Rect r in _rects)
			{
				if (r.Packed)
					continue;

				if (!Fits(r, p))
					continue;

				// do the split - horizontal / longest axis
				Split(p, r);

				// These are the two areas Split just appended. Recursion stops when no unpacked
				// rect fits.
				Fill(p.Children[0]);
				Fill(p.Children[1]);

				return;
			}
		}

		public void Split(Rect pack, Rect rect)
		{
			Rect p1 = new Rect(pack);
			Rect p2 = new Rect(pack);
			Rect p3 = new Rect(pack);
			Rect p4 = new Rect(pack);

			// spit the pack horizaontally
			int w = rect.Width;
			int h = rect.Height;

			// A 20x10 rect with GridSize 16 reserves a 32x16 block, but its placement keeps 20x10.
			if (GridSize > 1)
			{
				// make it GridSize fit
				if (w % GridSize != 0)
					w += GridSize - w % GridSize;

				if (h % GridSize != 0)
					h += GridSize - h % GridSize;
			}

			w = Math.Max(w, GridSize);
			h = Math.Max(h, GridSize);

			// p1 is the strip below the block and p2 the full-height area to its right. p3 is the
			// strip to the right and p4 the full-width area below.
			p1.Y += h;
			p1.Width = w;
			p1.Height -= h;

			p2.X += w;
			p2.Width -= w;

			p3.X += w;
			p3.Height = h;
			p3.Width -= w;

			p4.Y += h;
			p4.Height -= h;

			// ok now find equality on the size
			// use the search with the biggest area first
			int a = p1.Area;
			if (p2.Area > a)
				a = p2.Area;

			int b = p3.Area;
			if (p4.Area > b)
				b = p4.Area;

			// The pair whose larger piece is bigger wins, and ties keep p1/p2. In a 256x256 bin
			// with a 32x16 block, p2 is 57344 and p4 is 61440, so p3/p4 is used.
			if (a < b)
			{
				// do the "short axis"
				if (p3.Area > p4.Area)
				{
					_packs.Add(p4);
					_packs.Add(p3);
				}
				else
				{
					_packs.Add(p3);
					_packs.Add(p4);
				}
			}
			else
			{
				if (p1.Area > p2.Area)
				{
					_packs.Add(p1);
					_packs.Add(p2);
				}
				else
				{
					_packs.Add(p2);
					_packs.Add(p1);
				}
			}

			// The area itself becomes the placement, with the unpadded size and the Id.
			pack.Width = rect.Width;
			pack.Height = rect.Height;
			pack.Id = rect.Id;
			pack.Rotated = rect.Rotated;
			pack.Children[0] = _packs.Count - 2;
			pack.Children[1] = _packs.Count - 1;

			rect.Packed = true;
		}

		public static bool Fits(Rect rect1, Rect rect2)
		{
			return rect1.Width <= rect2.Width && rect1.Height <= rect2.Height;
		}

		public void AddPacksToList(int pack, IList<Rect> array)
		{
			AssertPackValid(pack);

			// Id -1 marks an area that never got a rect, so the walk adds placements in pre-order
			// and stops there.
			if (_packs[pack].Id == -1)
				return;

			array.Add(_packs[pack]);

			if (_packs[pack].Children[0] != -1)
				AddPacksToList(_packs[pack].Children[0], array);

			if (_packs[pack].Children[1] != -1)
				AddPacksToList(_packs[pack].Children[1], array);
		}

		/// <summary>
		/// Calls are removed outside DEBUG builds.
		/// </summary>
		[Conditional("DEBUG")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void AssertPackValid(int i)
		{
			Debug.Assert(i >= 0 && i < _packs.Count);
		}

		#endregion
	}
}
