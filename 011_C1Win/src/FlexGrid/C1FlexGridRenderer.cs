using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Draws the cells of a grid in its own way; set on a grid, it is called for every cell (as an
	/// owner-draw handler would be) and says whether the grid must repaint on mouse moves and selection
	/// changes.
	/// </summary>
	public abstract class C1FlexGridRenderer
	{
		/// <summary>Gets whether cells look different under the mouse (the grid repaints the cells the mouse moves over).</summary>
		public virtual bool TracksMouse
		{
			get { return false; }
		}

		/// <summary>Gets whether headers look different for the selection (the grid repaints them when it changes).</summary>
		public virtual bool TracksSelection
		{
			get { return false; }
		}

		/// <summary>
		/// Draws a cell; setting <see cref="OwnerDrawCellEventArgs.Handled"/> skips the grid's drawing.
		/// </summary>
		public virtual void OnDrawCell(C1FlexGridBase flex, OwnerDrawCellEventArgs e)
		{
		}
	}
}
