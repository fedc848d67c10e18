/*
 * Places and draws the caption text of a custom-drawn ribbon form between the form icon and the
 * caption buttons. UpdateBounds reads the buttons' visibility and draw offsets, so it must run
 * after the buttons have been laid out. Render then draws the window caption, or the child caption
 * plus the window caption, with an end ellipsis in that area.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal class FormTitle
	{
		#region ** fields

		C1RibbonForm _form;
		Rectangle _drawingBounds;
		string _caption = string.Empty;
		string _childCaption;
		bool _showChildCaption;

		#endregion

		#region ** ctors

		public FormTitle(C1RibbonForm form)
		{
			_form = form;
		}

		#endregion

		#region ** object model

		internal int Bottom
		{
			get { return _drawingBounds.Bottom; }
		}

		internal string WindowCaption
		{
			get
			{
				return _caption;
			}
			set
			{
				_caption = value;
			}
		}

		internal string ChildCaption
		{
			get
			{
				return _childCaption; 
			}
			set
			{
				_childCaption = value; 
			}
		}

		internal bool ShowChildCaption
		{
			get
			{
				return _showChildCaption;
			}

			set
			{
				_showChildCaption = value;
			}
		}
		#endregion

		#region ** methods

		/// <summary>
		/// With no title bar the method returns at once and keeps the previous bounds.
		/// </summary>
		internal void UpdateBounds(Rectangle windowRect)
		{
			if(!_form.HasTitleBar) return;

			int offset = _form.GetCustomBorder();

			int titleHeight;
			StyleConstSet constSet;

			constSet = _form.RibbonStyle.ConstSet;

            int titleOffsetX = constSet[StyleConst.FormTextOffsetX];

			titleHeight = constSet[StyleConst.FormTitleHeight];

			int titleOffsetY = 0;

			int buttonWidth = constSet[StyleConst.FormButtonWidth];

			titleOffsetY += offset;

			int drawLeft, drawRight;

			// The buttons are tested in order Help, Minimize, Maximize, Close, because the first
			// visible one in that order is the leftmost in left-to-right layout. Its left edge
			// becomes the title's right edge.
			if(!_form.Rtl)
			{
				//left-aligned title in LTR mode

				//find rightmost button
				if(_form.HelpFormButton.Visible)
				{
					drawRight = _form.HelpFormButton.DrawXOffset;
				}
				else if(_form.MinimizeButton.Visible)
				{
					drawRight = _form.MinimizeButton.DrawXOffset;
				}
				else if(_form.MaximizeButton.Visible)
				{
					drawRight = _form.MaximizeButton.DrawXOffset;
				}
				else if(_form.CloseButton.Visible)
				{
					drawRight = _form.CloseButton.DrawXOffset;
				}
				else
				{
					drawRight = windowRect.Width - offset;
				}

				drawLeft = titleOffsetX;
				if(_form.FormIcon.Visible)
				{
					// A visible icon pushes the text past the icon's offset plus a scaled 26
					// pixels. Without an icon the text starts just past the border.
					drawLeft += _form.FormIcon.DrawXOffset + Util.Scale(26);
				}
				else
				{
					drawLeft += offset;
				}
			}
			else
			{
				//right aligned title in RTL mode

				//find leftmost button
				if(_form.HelpFormButton.Visible)
				{
					// In mirrored layout the same order finds the button farthest from the left
					// border, and the title starts right after its far edge.
					drawLeft = _form.HelpFormButton.DrawXOffset + buttonWidth;
				}
				else if(_form.MinimizeButton.Visible)
				{
					drawLeft = _form.MinimizeButton.DrawXOffset + buttonWidth;
				}
				else if(_form.MaximizeButton.Visible)
				{
					drawLeft = _form.MaximizeButton.DrawXOffset + buttonWidth;
				}
				else if(_form.CloseButton.Visible)
				{
					drawLeft = _form.CloseButton.DrawXOffset + buttonWidth;
				}
				else
				{
					drawLeft = offset;
				}

				if(_form.FormIcon.Visible)
				{
					drawRight = _form.FormIcon.DrawXOffset - titleOffsetX;
				}
				else
				{
					drawRight = windowRect.Width - titleOffsetX - offset;
				}
			}

			// The width can be zero or negative when the buttons and icon leave little room.
			// Render treats any width up to a scaled 18 pixels as too narrow to draw.
			_drawingBounds = new Rectangle(
				drawLeft,
				titleOffsetY,
				drawRight - drawLeft,
				titleHeight);
		}

		internal void Render(Graphics g)
		{
			Rectangle drawingBounds = _drawingBounds;

			// Nothing is drawn when the window caption is empty, unless the child caption is to be
			// shown.
			if(drawingBounds.Width <= Util.Scale(18) || _caption.Length == 0 && !_showChildCaption) return;

			Font titleFont = _form.CaptionFontInner;

			string strCaption = _showChildCaption ? _childCaption + " - " + _caption : _caption;
			
			bool isActive = _form.CaptionActive;
			Color textColor = _form.RibbonStyle.ColorSet[isActive ? StyleColor.ActiveText : StyleColor.InactiveText];
			Color textBackColor = _form.RibbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormTitle).GetBrushColor();

			TextFormatFlags flags =
				TextFormatFlags.EndEllipsis |
				TextFormatFlags.SingleLine |
				TextFormatFlags.VerticalCenter;

			if(_form.Rtl)
			{
				flags |= TextFormatFlags.RightToLeft | TextFormatFlags.Right;
			}

			// The background color is passed to DrawText only when the title brush gives a
			// non-empty color. Otherwise the text is drawn over the existing background.
			if(!textBackColor.IsEmpty)
			{
				TextRenderer.DrawText(g, strCaption, titleFont, drawingBounds, textColor, textBackColor, flags);
			}
			else
			{
				TextRenderer.DrawText(g, strCaption, titleFont, drawingBounds, textColor, flags);
			}
		}
		#endregion
	}
}
