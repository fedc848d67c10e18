/*
 * Extends a combo-box presenter with a swatch column in front of its text. SetValue turns the
 * incoming value into a Color, gives it to the icon, and passes display text on to the base
 * presenter. A string is read first as a known color name and then as three or four
 * semicolon-separated integers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Win.TreeView
{
	internal class ColorPickerPresenterElement : ComboBoxPresenterElement, ICellContentPresenter , C1.Framework.IToolTipElement
	{
		private ColorPickerIcon _colorPickerIcon;
		public ColorPickerPresenterElement()
		{
			// A 22-pixel column with padding 10 is inserted at position 0, and the icon goes first
			// in the first row, so the swatch comes before the text.
			C1.Framework.GridColumn c = new C1.Framework.GridColumn()
			{
					Width = 22,
				Style = new C1.Framework.Style()
			};
			c.Style.Padding = new C1.Framework.Thickness(10);
			
			Columns.Insert(0, c);

			_colorPickerIcon = new ColorPickerIcon();
			this.Rows[0].Children.Insert(0,_colorPickerIcon);
		}


		public override void SetValue(object value)
		{
			Color color = Color.Empty;
			if (value is Color)
			{
				color = (Color)value;
			}
			else if (value != null && value is string)
			{
				color = Color.FromName(value.ToString());
				// FromName gives an all-zero color for an unknown name, so that case falls back to
				// parsing. For example, "255;0;0" becomes opaque red and "128;255;0;0" adds alpha
				// 128. Anything else becomes Empty.
				if (color.A == 0 && color.B == 0 && color.G == 0 && color.R == 0)
				{
					string[] vals = value.ToString().Split(';');
					int A;
					int R;
					int G;
					int B = 0;
					if (vals.Length == 3 && int.TryParse(vals[0], out R) && int.TryParse(vals[1], out G) && int.TryParse(vals[2], out B))
						color = Color.FromArgb(R, G, B);
					else if (vals.Length == 4 && int.TryParse(vals[0], out A) && int.TryParse(vals[1], out R) && int.TryParse(vals[2], out G) && int.TryParse(vals[3], out B))
						color = Color.FromArgb(A, R, G, B);
					else
						color = Color.Empty;
				}
			}
			_colorPickerIcon.Color = color;
			// The caption for an empty color is "", so an empty color shows no text.
			base.SetValue(GetColorDisplayText(color, ""));
		}


		private static string GetColorDisplayText(System.Drawing.Color c, string emptyColorCaption)
		{
			if (string.IsNullOrEmpty(emptyColorCaption))
				emptyColorCaption = string.Empty;

			if (c.IsEmpty)
				return emptyColorCaption;

			if (c.IsNamedColor)
				return c.Name;

			// An opaque color leaves out alpha and gives "R; G; B". Otherwise alpha comes first,
			// which matches the order SetValue parses.
			if (c.A == 255)
				return string.Format("{0}; {1}; {2}", c.R, c.G, c.B);
			return string.Format("{0}; {1}; {2}; {3}", c.A, c.R, c.G, c.B);
		}
	}

}
