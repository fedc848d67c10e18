using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The border of a cell style: its colour, width, style and the edges it takes.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CellBorder
	{
		internal Color _color = SystemColors.ControlDark;
		internal int _width = 1;
		internal BorderStyleEnum _style = BorderStyleEnum.Flat;
		internal BorderDirEnum _direction = BorderDirEnum.Both;

		/// <summary>Gets or sets the colour of the border.</summary>
		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		/// <summary>Gets or sets the width of the border in pixels.</summary>
		public int Width
		{
			get { return _width; }
			set { _width = Math.Max(0, value); }
		}

		/// <summary>Gets or sets the style of the border.</summary>
		public BorderStyleEnum Style
		{
			get { return _style; }
			set { _style = value; }
		}

		/// <summary>Gets or sets which edges get the border.</summary>
		public BorderDirEnum Direction
		{
			get { return _direction; }
			set { _direction = value; }
		}
	}
}
