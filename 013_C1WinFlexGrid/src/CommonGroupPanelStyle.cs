using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The element style of the group panel's common style: a framework style with the colour of the
	/// marker shown while a column is dragged onto the panel.
	/// </summary>
	internal class CommonGroupPanelStyle : C1.Framework.Style
	{
		internal CommonGroupPanelStyle(string name) : base(name)
		{
		}

		/// <summary>The colour of the drag marker.</summary>
		internal Color DragMarkerColor { get; set; }
	}
}
