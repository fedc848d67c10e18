using System;
using System.Drawing;
using Style = C1.Win.FlexGrid.Util.Styles.Style;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// What the grid keeps of one cell besides its value: its style, check box, image and user data.
	/// </summary>
	internal class CellInfo
	{
		internal Style _style;
		internal CheckEnum _check;
		internal Image _image;
		internal object _userData;
	}
}
