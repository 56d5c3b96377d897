/*
 * Event data carrying a progress text and a percentage.
 */
using System;

namespace update.Lib.Web.Css.Sprites
{
	public class ProgressEventArgs : EventArgs
	{
		#region Properties

		public string Tipp { get; set; }

		public double Percent { get; set; }

		#endregion
	}
}
