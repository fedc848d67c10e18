using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Draws and keeps the built-in check box (13 by 13) and expand button (9 by 9) images for
	/// every <see cref="CheckBoxState"/>.
	/// </summary>
	internal class ImageWorkerService
	{
		private readonly Dictionary<CheckBoxState, Image> _checkBoxImages = new Dictionary<CheckBoxState, Image>();
		private readonly Dictionary<CheckBoxState, Image> _buttonImages = new Dictionary<CheckBoxState, Image>();

		public CheckBoxStyle CurrentCheckBoxStyle { get; private set; }

		public ExpandButtonStyle CurrentExpandButtonStyle { get; private set; }

		public void LoadCheckBoxImages(CheckBoxStyle style)
		{
			CurrentCheckBoxStyle = style;
			_checkBoxImages.Clear();
			foreach (CheckBoxState state in System.Enum.GetValues(typeof(CheckBoxState)))
			{
				Bitmap image = new Bitmap(13, 13);
				using (Graphics g = Graphics.FromImage(image))
				{
					// States come in groups of four (normal, hot, pressed, disabled): unchecked,
					// checked, mixed.
					int group = ((int)state - 1) / 4;
					// E.g. CheckedPressed is 7: (7 - 1) / 4 = 1, checked; (7 - 1) % 4 = 2,
					// pressed. Hot adds no flag and draws like normal.
					int kind = ((int)state - 1) % 4;
					ButtonState buttonState = group == 1 ? ButtonState.Checked : ButtonState.Normal;
					if (style == CheckBoxStyle.Flat)
						buttonState |= ButtonState.Flat;
					if (kind == 2)
						buttonState |= ButtonState.Pushed;
					if (kind == 3)
						buttonState |= ButtonState.Inactive;
					// Mixed images are drawn with Checked set in every state.
					if (group == 2)
						ControlPaint.DrawMixedCheckBox(g, 0, 0, 13, 13, buttonState | ButtonState.Checked);
					else
						ControlPaint.DrawCheckBox(g, 0, 0, 13, 13, buttonState);
				}
				// Each load redraws every state, replacing the previous set.
				_checkBoxImages[state] = image;
			}
		}

		public void LoadExpandButtonImages(ExpandButtonStyle style, bool rightToLeft)
		{
			CurrentExpandButtonStyle = style;
			_buttonImages.Clear();
			foreach (CheckBoxState state in System.Enum.GetValues(typeof(CheckBoxState)))
			{
				// Expanded is the checked group; the mixed group has no button image of its own.
				bool expanded = ((int)state - 1) / 4 == 1;
				// Only hot changes the color; pressed and disabled draw like normal.
				bool hot = ((int)state - 1) % 4 == 1;
				Bitmap image = new Bitmap(9, 9);
				using (Graphics g = Graphics.FromImage(image))
				using (Pen pen = new Pen(hot ? SystemColors.HotTrack : SystemColors.ControlDarkDark))
				{
					if (style == ExpandButtonStyle.PlusMinus)
					{
						// DrawRectangle covers one pixel more than its size, so the 8 by 8 outline
						// ends on the bitmap's last row and column while the fill stays inside it.
						g.FillRectangle(SystemBrushes.Window, 0, 0, 8, 8);
						g.DrawRectangle(SystemPens.ControlDark, 0, 0, 8, 8);
						g.DrawLine(pen, 2, 4, 6, 4);
						if (!expanded)
							g.DrawLine(pen, 4, 2, 4, 6);
					}
					else
					{
						// Expanded points down, collapsed points right.
						Point[] points = expanded
							? new[] { new Point(1, 2), new Point(7, 2), new Point(4, 6) }
							: new[] { new Point(2, 1), new Point(6, 4), new Point(2, 7) };
						using (Brush brush = new SolidBrush(pen.Color))
							g.FillPolygon(brush, points);
					}
				}
				// Rotate180FlipY equals a horizontal mirror, so in right-to-left the collapsed
				// triangle points left.
				if (rightToLeft)
					image.RotateFlip(RotateFlipType.Rotate180FlipY);
				_buttonImages[state] = image;
			}
		}

		public Image GetCheckBoxStateImage(CheckBoxState state)
		{
			Image image;
			// Null for a state not yet loaded.
			return _checkBoxImages.TryGetValue(state, out image) ? image : null;
		}

		public Image GetExpandButtonStateImage(CheckBoxState state)
		{
			Image image;
			return _buttonImages.TryGetValue(state, out image) ? image : null;
		}

		/// <summary>
		/// Mirrors the expand button images for a change of the reading direction.
		/// </summary>
		public void Rotate180FlipY()
		{
			// Mirroring twice restores the images, so this must run once per change of direction.
			foreach (Image image in _buttonImages.Values)
				image.RotateFlip(RotateFlipType.Rotate180FlipY);
		}
	}
}
