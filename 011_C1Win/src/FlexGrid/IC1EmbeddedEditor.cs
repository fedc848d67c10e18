using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A control that works as a cell editor of the grid: it gives the grid its value and places
	/// itself over the cell.
	/// </summary>
	public interface IC1EmbeddedEditor
	{
		/// <summary>Gets the value being edited.</summary>
		object C1EditorGetValue();

		/// <summary>Places the editor over a cell.</summary>
		void C1EditorUpdateBounds(Rectangle rc);
	}
}
