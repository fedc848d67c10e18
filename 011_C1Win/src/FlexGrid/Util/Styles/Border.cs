using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

namespace C1.Win.FlexGrid.Util.Styles
{
	/// <summary>
	/// The border of a cell style as the renderer draws it: a flat line on the right and bottom edges
	/// (as <see cref="CellBorder.Direction"/> says), or a raised/inset 3D frame.
	/// </summary>
	public class Border : CellBorder
	{
		internal Border Clone()
		{
			return (Border)MemberwiseClone();
		}

		/// <summary>
		/// The room the border takes inside a cell: the right (left when right-to-left) and bottom edges.
		/// </summary>
		internal Margins GetInsets()
		{
			if (_style == BorderStyleEnum.None || _width == 0)
				return new Margins(0, 0, 0, 0);
			if (_style == BorderStyleEnum.Fixed3D || _style == BorderStyleEnum.Light3D)
				return new Margins(_width, _width, _width, _width);
			int v = (_direction == BorderDirEnum.Both || _direction == BorderDirEnum.Vertical) ? _width : 0;
			int h = (_direction == BorderDirEnum.Both || _direction == BorderDirEnum.Horizontal) ? _width : 0;
			return new Margins(0, v, 0, h);
		}

		internal Rectangle InnerRect(Rectangle r, bool rtl)
		{
			return StyleContext.InnerRect(r, GetInsets(), rtl);
		}

		internal void Render(Graphics g, Rectangle r, bool rtl, bool drawTopEdge)
		{
			Margins m = GetInsets();
			if (m.Left == 0 && m.Right == 0 && m.Top == 0 && m.Bottom == 0)
				return;
			if (_style == BorderStyleEnum.Fixed3D || _style == BorderStyleEnum.Light3D)
			{
				Color light = _style == BorderStyleEnum.Fixed3D ? SystemColors.ControlLightLight : SystemColors.ControlLight;
				using (Brush bl = new SolidBrush(light))
				using (Brush bd = new SolidBrush(_color))
				{
					g.FillRectangle(bl, r.X, r.Y, r.Width, _width);
					g.FillRectangle(bl, r.X, r.Y, _width, r.Height);
					g.FillRectangle(bd, r.X, r.Bottom - _width, r.Width, _width);
					g.FillRectangle(bd, r.Right - _width, r.Y, _width, r.Height);
				}
				return;
			}
			using (Brush b = new SolidBrush(_color))
			{
				if (m.Right > 0)
					g.FillRectangle(b, rtl ? r.X : r.Right - m.Right, r.Y, m.Right, r.Height);
				if (m.Bottom > 0)
					g.FillRectangle(b, r.X, r.Bottom - m.Bottom, r.Width, m.Bottom);
				if (drawTopEdge && m.Bottom > 0)
					g.FillRectangle(b, r.X, r.Y, r.Width, m.Bottom);
			}
		}
	}
}
