/*
 * Lays out, tracks and draws one caption button (help, minimize, maximize or close) of a
 * custom-drawn ribbon form. UpdateBounds places the button from the form's border, style constants
 * and reading direction, and decides from the form's box settings whether it is shown and enabled.
 * UpdateState then picks a visual state from the form's hot and pressed button, and Render turns
 * that state into glyph and background colors. Both update methods return true only when something
 * they track changed, so a caller can repaint only then.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using C1.Framework;
using C1.Win.Localization;

namespace C1.Win.Ribbon
{
    internal class FormButton
	{
		#region ** fields

		C1RibbonForm _form;

		FormButtonStyle _style;
		FormButtonState _state;

		Rectangle _bounds;
		int _drawXOffset, _drawYOffset; //coordinates in extended caption client area coordinate space
		int _wholeWidth;

		bool _visible;
		bool _enabled;

		#endregion

		#region ** ctors

		public FormButton(C1RibbonForm form, FormButtonStyle style)
		{
			_form = form;
			_style = style;
		}

		#endregion

		#region ** object model

		internal bool Visible
		{
			get { return _visible; }
		}

		internal bool Enabled
		{
			get { return _enabled; }
		}

		internal Rectangle Bounds
		{
			get { return _bounds; }
		}


		internal int DrawXOffset
		{
			get { return _drawXOffset; }
		}

		internal int DrawYOffset
		{
			get { return _drawYOffset; }
		}

		#endregion

		#region ** methods

		/// <summary>
		/// Checks in priority order: disabled gives Inactive, pressed while hot on this button
		/// gives Pressed, hot with nothing pressed gives Hot, an inactive caption gives Inactive,
		/// and everything else stays Active. A hidden button keeps its old state and reports no
		/// change.
		/// </summary>
		internal bool UpdateState()
		{
			if(!_visible) return false;

			FormButtonState lastState = _state;

			_state = FormButtonState.Active;

			if(!_enabled)
			{
				_state = FormButtonState.Inactive;
			}
			else if(_form.PressedButton == _style && _form.HotButton == _style)
			{
				_state = FormButtonState.Pressed;
			}
			else if(_form.PressedButton == FormButtonStyle.None && _form.HotButton == _style)
			{
				_state = FormButtonState.Hot;
			}
			else if(!_form.CaptionActive)
			{
				_state = FormButtonState.Inactive;
			}

			return _state != lastState;
		}

		/// <summary>
		/// Should run before UpdateState and Render, because it sets the visibility, enabled flag
		/// and offsets they read.
		/// </summary>
		internal bool UpdateBounds(Rectangle windowRect)
		{
			//must know style and resolution to determine the button size

			int offset, border;
            offset = border = _form.GetCustomBorder();

			int buttonWidth;
			int buttonHeight;
			StyleConstSet constSet;

			constSet = _form.RibbonStyle.ConstSet;

            // A maximized window gets no extra vertical offset, so its buttons sit right at the
            // border.
            if (_form.State != FormWindowState.Maximized)
            {
                offset += constSet[StyleConst.FormButtonOffsetY];
            }

            buttonWidth = constSet[StyleConst.FormButtonWidth];
			buttonHeight = constSet[StyleConst.FormButtonHeight];

			int drawX, drawY;
			drawY = windowRect.Y + offset;
			_wholeWidth = windowRect.Width;

			if(!_form.Rtl)
			{
				//drawing in LTR mode - buttons are right aligned
				drawX = windowRect.X + windowRect.Width - border; //rightmost possition

				// Slots are counted leftwards from the right edge; for example with X 0, width
				// 800, border 8 and button width 46, Close starts at 746, Maximize at 700 and
				// Minimize at 654. Help shares Maximize's slot, which works because Help is shown
				// only when neither Minimize nor Maximize is.
				switch(_style)
				{
					case FormButtonStyle.Help:
						drawX -= buttonWidth * 2;
						break;
					case FormButtonStyle.Minimize:
						drawX -= buttonWidth * 3;
						break;
					case FormButtonStyle.Maximize:
						drawX -= buttonWidth * 2;
						break;
					case FormButtonStyle.Close:
						drawX -= buttonWidth;
						break;
				}
			}
			else
			{
				//button layout in RTL mode
				//button is mirrored together with a point that refers to its left side

				drawX = windowRect.X + border; //leftmost possition

				// The mirrored layout counts rightwards from the left border: Close stays at the
				// border, Maximize and Help move one width in, and Minimize moves two widths in.
				switch(_style)
				{
					case FormButtonStyle.Help:
						drawX += buttonWidth;
						break;
					case FormButtonStyle.Minimize:
						drawX += buttonWidth * 2;
						break;
					case FormButtonStyle.Maximize:
						drawX += buttonWidth;
						break;
				}
			}

			//drawing offsets
			_drawXOffset = drawX - windowRect.X;
			_drawYOffset = drawY - windowRect.Y;

			// The bounds keep window coordinates, while the two draw offsets above are relative to
			// windowRect's origin.
			_bounds = new Rectangle(
				drawX,
				drawY,
				buttonWidth,
				buttonHeight);

			bool lastVisible = _visible;
			bool lastEnabled = _enabled;

			_visible = false;
			_enabled = false;

			switch(_style)
			{
				case FormButtonStyle.Help:
					// If the help box shares the caption with minimize or maximize, the help
					// button stays hidden.
					if (_form.HelpButton && !_form.MinimizeBox && !_form.MaximizeBox) //hide help button for any other caption button présent
					{
						_visible = true;
						_enabled = true;
					}
					break;
				case FormButtonStyle.Minimize:
					if (_form.MinimizeBox)
					{
						_visible = true;
						_enabled = true;
					}
					else if (_form.MaximizeBox)
					{
						//draw minimize button gray
						//when there are no minimize box and maximize box is present
						_visible = true;
						_enabled = false;
					}
					break;
				case FormButtonStyle.Maximize:
					if (_form.MaximizeBox)
					{
						_visible = true;
						_enabled = true;
					}
					else if (_form.MinimizeBox)
					{
						//draw maximize button gray
						//when there are no maximize box and minimize box is present
						_visible = true;
						_enabled = false;
					}
					break;
				case FormButtonStyle.Close:
					_visible = true;
					_enabled = _form.CloseButtonEnabled;
					break;
			}

			// Only visibility is cleared here; the enabled flag keeps the value chosen above.
			if(!_form.HasSystemMenu)
			{
				//when system menu disappear, all buttons must too
				_visible = false;
			}

			// True when either visibility or enabled changed since the last call.
			return _visible != lastVisible || _enabled != lastEnabled;
		}

		internal void Render(Graphics g, int xOffset, int yOffset)
		{
			if(!_visible)
			{
				return;
			}

			//draw button
			//determine fore color
			StyleGlyph glyph = StyleGlyph.None;

			// The minimize glyph on a minimized window and the maximize glyph on a maximized one
			// are swapped for the restore glyph before the plain glyphs are considered.
			if(_style == FormButtonStyle.Close)
			{
				glyph = StyleGlyph.CloseButton;
			}
            else if ((_style == FormButtonStyle.Minimize && _form.State == FormWindowState.Minimized) ||
                _style == FormButtonStyle.Maximize && _form.State == FormWindowState.Maximized)
            {
                // minimize button of a minimized window and maximize button of a maximized window
                // are rendered as "restore window"
                glyph = StyleGlyph.RestoreButton;
            }
            else if(_style == FormButtonStyle.Minimize)
			{
				glyph = StyleGlyph.MinimizeButton;
			}
			else if(_style == FormButtonStyle.Maximize)
			{
				glyph = StyleGlyph.MaximizeButton;
			}
			else if (_style == FormButtonStyle.Help)
			{
				glyph = StyleGlyph.HelpButton;
			}

			Color foreColor = Color.Empty;
			IBrushProvider backColorProvider = null;

			RibbonStyle ribbonStyle = _form.RibbonStyle;

			// Only Hot and Pressed get a background brush, and Close uses its own colors for both.
			// Active and Inactive draw just the glyph on whatever is already painted.
			switch(_state)
			{
				case FormButtonState.Active:
					foreColor = ribbonStyle.ColorSet[StyleColor.FormActiveGlyph];
					break;
				case FormButtonState.Hot:
					if(_style == FormButtonStyle.Close)
					{
						foreColor = ribbonStyle.ColorSet[StyleColor.FormHotCloseButton];
						backColorProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormHotCloseButton);
					}
					else
					{
						foreColor = ribbonStyle.ColorSet[StyleColor.FormHotGlyph];
						backColorProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
					}
					break;
				case FormButtonState.Inactive:
					// An inactive button that is also disabled gets its own glyph color.
					foreColor = ribbonStyle.ColorSet[_enabled ? StyleColor.FormInactiveGlyph : StyleColor.FormInactiveDisabledGlyph];
					break;
				case FormButtonState.Pressed:
					if(_style == FormButtonStyle.Close)
					{
						foreColor = ribbonStyle.ColorSet[StyleColor.FormPressedCloseButton];
						backColorProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormPressedCloseButton);
					}
					else
					{
						foreColor = ribbonStyle.ColorSet[StyleColor.FormPressedGlyph];
						backColorProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
					}
					break;
			}

			// Negating xOffset in mirrored mode turns the subtraction below into an addition, so
			// the same rectangle formula serves both directions.
			if(_form.Rtl)
			{
				//final drawing point must be calculated to support both LTR and RTL modes
				xOffset = -xOffset;
			}
			Image glyphImage = ribbonStyle.GlyphSet.GetColored(glyph, foreColor, _form.Rtl);
			Size glyphRegion = ribbonStyle.GlyphSet.GetSize(glyph);

			Rectangle buttonRect = new Rectangle(
				_drawXOffset - xOffset,
				_drawYOffset - yOffset,
				_bounds.Width,
				_bounds.Height);

			if(backColorProvider != null)
			{
				Brush backBrush = backColorProvider.GetBrush(buttonRect);

				if(backBrush != null)
				{
					g.FillRectangle(backBrush, buttonRect);

					// The provider decides who owns the brush, so it is disposed only when the
					// provider asks for that.
					if (backColorProvider.DisposeBrushAfterUse)
					{
						backBrush.Dispose();
					}
				}
			}

			// The glyph is centered by halving the spare space; for example a 46-wide button and a
			// 10-wide glyph put the glyph 18 pixels in from the button's left edge.
			if(glyphImage != null)
			{
				//draw glyph in middle of button rectangle
				g.DrawImage(glyphImage,
					(buttonRect.Width - glyphRegion.Width) / 2 + buttonRect.X,
					(buttonRect.Height - glyphRegion.Height) / 2 + buttonRect.Y,
					glyphRegion.Width,
					glyphRegion.Height);
			}
		}

		#endregion
	}
}
