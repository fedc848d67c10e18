using System;
using System.Windows.Forms;
using System.Drawing;
using C1.Util.Win;
using C1.Win.FlexGrid.Util.Drawing;
using C1.Win.FlexGrid.Util.Styles;
using C1.Win.FlexGrid.Util.BaseControls;
using System.ComponentModel;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Popup that shows the full text of a cell when the text is cut off in the cell under the
	/// mouse.
	/// </summary>
	internal class CellLabelControl : PopUpControl
	{
		/// <summary>
		/// Index passed to SetWindowLong to set a window's owner.
		/// </summary>
		const int GWL_HWNDPARENT = -8;

		C1FlexGridBase _flex;
		Point _ptCell;
		int _cellLabelDelay;
		Timer _cellLabelTimer;
        static char[] _wrapChars = new char[] { '\n', '\r', ' ' };
        static char[] _breakChars = new char[] { '\n', '\r' };

        public int CellLabelDelay
        {
            get { return _cellLabelDelay; }
            set
            {
                // Zero means show at once; any positive value is a timer interval in milliseconds.
                if (value != _cellLabelDelay)
                {
                    _cellLabelDelay = value;

                    // if a delay is set, set up the timer 
                    if (_cellLabelDelay > 0)
                    {
                        // make sure we have a timer object
                        if (_cellLabelTimer == null)
                        {
                            _cellLabelTimer = new Timer();
                            _cellLabelTimer.Tick += new System.EventHandler(_cellLabelTimer_Tick);
                        }

                        // set up the timer
                        _cellLabelTimer.Interval = _cellLabelDelay;
                    }

                    // remove timer
                    else if (_cellLabelTimer != null)
                    {
                        _cellLabelTimer.Tick -= new System.EventHandler(_cellLabelTimer_Tick);
                        // The timer is dropped without Dispose, unlike in Dispose(bool).
                        _cellLabelTimer = null;
                    }
                }
            }
		}

		public CellLabelControl(C1FlexGridBase flex)
		{
			_flex = flex;
			// Hides the popup when the grid loses focus; the check avoids touching a disposed
			// control.
			_flex.LostFocus += delegate
			{
				if (!IsDisposed) Visible = false;
			};

			// initialize user control
			this.BackColor = SystemColors.Info;
			this.ForeColor = SystemColors.InfoText;

			// initialize label
			Label.TextAlign = ContentAlignment.MiddleLeft;
			// Off so that ampersands in cell text are shown literally.
			Label.UseMnemonic = false;
		}

		void ShowLabel()
		{
            Label.UseCompatibleTextRendering = _flex.UseCompatibleTextRendering;
            // get the r/c on the cell on the pointer
			HitTestInfo hti	= _flex.HitTest();
			int row = hti.Row;
			int col = hti.Column;
			// Nothing is shown while a mouse button is down, while an editor is open, or when the
			// pointer is outside the cells.
			if (row < 0 || col < 0 || Control.MouseButtons != 0 || _flex.Editor != null)
			{
				Visible = false;
				return;
			}
			if (!_flex.CanFocus)
			{
				Visible = false;
				return;
			}

			// still on the same cell?
			if (row == _ptCell.Y && col == _ptCell.X && Visible && CellLabelDelay == 0)
			{
				return;
			}
			_ptCell = new Point(col, row);
			
			// no label on cells with check boxes
			if (_flex.GetCellCheck(row, col) != CheckEnum.None)
			{
				Visible = false;
				return;
			}

			// VSFLEXGRIDFIX-2873 - for owner-draw flex, emulate text from ownerdraw event
			string text = string.Empty;
			// Owner-draw handlers and renderers may replace the text, so their event is raised to
			// get the text that is actually drawn.
			if (_flex.DrawMode == DrawModeEnum.OwnerDraw || _flex.GetRenderer() != null)
			{
				using (Graphics gr = _flex.CreateGraphics())
				{
                    //get cell text and image
                    Image img = null;
                    CheckEnum checkEnum;
                    text = _flex.GetDataDisplay(row, col, out img, out checkEnum);

                    CellStyle cs = new CellStyle(_flex.GetStyleDisplay(row, col));
					// An empty rectangle is passed because only the text the handler returns is
					// used here, not any drawing.
					OwnerDrawCellEventArgs args = new OwnerDrawCellEventArgs(_flex, gr, row, col, cs, Rectangle.Empty, text, img);
					_flex.OnOwnerDrawCellInternal(args);
					text = args.Text;
				}

			}
			else
			{
				text = _flex.GetDataDisplay(row, col);
			}
			if(text.Length == 0)
			{
				Visible = false;
				return;
			}

			// get cell rectangle, calculate, return if unnecessary
			Rectangle rc = _flex.GetCellRect(row, col, false);
			CellStyle cs2 = _flex.GetCellStyleDisplay(row, col);
			// Vertical text is not supported by the label.
			if (cs2.TextDirection != TextDirectionEnum.Horizontal)
			{
				Visible = false;
				return;
			}

			// handle alignment
			switch (cs2.TextAlign)
			{
				case TextAlignEnum.LeftBottom:
				case TextAlignEnum.CenterBottom:
				case TextAlignEnum.RightBottom:
				case TextAlignEnum.GeneralBottom:
					Label.TextAlign = _flex.Rtl ? ContentAlignment.BottomRight : ContentAlignment.BottomLeft;
					break;
				case TextAlignEnum.LeftCenter:
				case TextAlignEnum.CenterCenter:
				case TextAlignEnum.RightCenter:
				case TextAlignEnum.GeneralCenter:
					Label.TextAlign = _flex.Rtl ?  ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
					break;
				default:
					Label.TextAlign = _flex.Rtl ? ContentAlignment.TopRight : ContentAlignment.TopLeft;
					break;
			}

			// set font and text
			this.Font = cs2.Font;
            this.Label.Text = text;

			// compare label height with height of visible area. Don't show CellLabel if:
			// - text is on multiple lines and entire text is visible
			// - complete text is visible
			if (cs2.WordWrap)
			{
				using (Graphics gr = this.CreateGraphics())
				{
					// A wrapped cell that is already tall enough for all its text needs no popup.
					int heightLongCell = cs2._style.GetHeight(gr, rc.Width, text);
					if (rc.Height >= heightLongCell)
					{
						Visible = false;
						return;
					}
				}
			}

			// cell rectangle smaller than required to show text?
			rc = cs2.GetContentRectangle(rc);

			// take tree indent into consideration if it will not cut off the text
			int indent = _flex.Tree.GetCellIndent(row, col);
			// The indent is removed only when the content starts within 12 pixels of the cell
			// edge, which means the tree indent was not already applied.
			if (indent > 0 && rc.Width > 12)
			{
				Rectangle rcCell = _flex.GetCellRectDisplay(
					row, col, false, false);
				if (rc.X - rcCell.X < 12)
				{
					rc = cs2._style.GetTextRectangle(rc, null);
					if (!_flex.Rtl) rc.X += indent;
					rc.Width -= indent;
				}
			}

			// use appropriate text size to show cell text
			Size sz = GetLabelSize(rc, cs2, row, col);
			// Two pixels of height tolerance stop the popup from showing for text that is clipped
			// by rounding only.
			if (sz.Width <= rc.Width && sz.Height <= rc.Height + 2)
			{
				Visible = false;
				return;
			}

			// show label over the cell
			if (_flex.Rtl && sz.Width > rc.Width)
				rc.X -= sz.Width - rc.Width;
			rc.Width = Math.Max(rc.Width, sz.Width);
			rc.Height = Math.Max(rc.Height, sz.Height);

			Control top = _flex.TopLevelControl;
			if (top != null)
			{
				rc = _flex.RectangleToScreen(rc);
			}
			Label.Size = rc.Size;
			// The label keeps the content size; the popup is one pixel larger on every side to
			// draw a border.
			rc.Inflate(1, 1);   // add border
			this.Bounds = rc;

			// set owner in case we have no parent
			Form form = top as Form;
			if (form != null && form.IsHandleCreated)
				Win32.SetWindowLong(this.Handle, GWL_HWNDPARENT, form.Handle);

			// show window
			this.ShowNoActivate();
		}
		public Size GetLabelSize(Rectangle rc, CellStyle cs, int row, int col)
		{
			// Clipping to the client area keeps the measuring within the visible part of the cell.
			rc.Intersect(_flex.ClientRectangle);
			using (Graphics gr = this.CreateGraphics())
			{
				// word-wrapped cell at least two rows high?
				Style st = cs._style;
				// The height of one line; 32000 keeps the single character from wrapping.
				int height1	= st.GetHeight(gr, 32000, "a");
				height1	-= 2;
				if (rc.Height < height1)
					rc.Height = height1;
				bool isResized = false;

				// resize word-wrapped cells only
				string t = this.Label.Text;
				// Only cells taller than one line count as word-wrapped here.
				if (cs.WordWrap && rc.Height > height1)
				{
					isResized = true;

					// display text
					int height2 = st.GetHeight(gr, rc.Width, t);
					if (height2 > rc.Height + 2)
					{
						// try to fit it in about 600 pixels
						// rc is the required display rectangle
						int height_600 = st.GetHeight(gr, 600, t);
						if (height_600 >= height2)
						{
							// fits with any width
							rc.Height = height2;
						}
						else
						{
							// too wide, find the best size
							rc.Height = height_600;
							rc.Width = 600;
							// The width shrinks in steps of 10 from 600 until the text would need
							// more height, which gives the narrowest width that keeps the
							// 600-pixel height; e.g. at width 400 height 48, and at 390 height 64,
							// so it stops with height 64.
							while (rc.Width > 10)
							{
								height_600 = st.GetHeight(gr, rc.Width - 10, t);
								if (height_600 > rc.Height)
								{
									rc.Height = height_600;
									break; //VSFLEXGRIDFIX-3156
								}
								rc.Width -= 10;

							}
						}
					}
				}

				// already processed "breaking" text (with "\n")? VSFLEXGRIDFIX-3447
				if (t.IndexOfAny(_breakChars) > -1)
				{
                    Size szAll;
                    // Measures with the same text engine the label uses, so the size agrees with
                    // what is drawn.
                    if (!this.Label.UseCompatibleTextRendering)
                    {
                        szAll = TextRenderer.MeasureText(t, this.Font, rc.Size, TextFormatFlags.WordBreak);
                    }
                    else
                    {
                        szAll = Size.Ceiling(
                          gr.MeasureString(t, this.Font, rc.Size)
                          );
                    }
					rc.Height = Math.Max(rc.Height, szAll.Height);
					rc.Width = Math.Max(rc.Width, szAll.Width);
					isResized = true;
				}

				// otherwise, determine width to fit 
				if (!isResized)
				{
					// AutoSize is switched on briefly so the label reports the width of its text
					// on one line, then off again so the size set later holds.
					Label.AutoSize = true;
					rc.Width = Label.Width;
					Label.AutoSize = false;
				}

				return rc.Size;
			}
		}

		internal void ShowCellLabel()
		{
			// just show label if delay is zero
			if (CellLabelDelay == 0)
			{
				this.ShowLabel();
			} 

			// otherwise, start timer
			else if (_cellLabelTimer != null)
			{
				_cellLabelTimer.Start();
			}
		}
		internal void Hide()
		{
			// stop timer
			if (_cellLabelTimer != null)
			{
				_cellLabelTimer.Stop();
			}

			// hide label
			HideWindow();
		}

		void _cellLabelTimer_Tick(object sender, System.EventArgs e)
		{
			// One tick per hover: the timer stops before showing, and ShowCellLabel starts it
			// again.
			_cellLabelTimer.Stop();
			ShowLabel();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _cellLabelTimer != null)
			{
				_cellLabelTimer.Tick -= new System.EventHandler(_cellLabelTimer_Tick);
				_cellLabelTimer.Dispose();
				_cellLabelTimer = null;
			}
			base.Dispose(disposing);

		}
	}
}
