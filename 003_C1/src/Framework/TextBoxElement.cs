using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Design;

namespace C1.Framework
{
	/// <summary>
	/// a host element used to host a System.Windows.Forms TextBox control within a FlexGrid.
	/// </summary>
	public class TextBoxElement : ControlHostElement
	{
		private int _lineCount;

		[DllImport("user32.dll")]
		private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")]
		private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, ref Rectangle rc);

		private const int EM_CHARFROMPOS = 0x00D7;
		private const int EM_LINEFROMCHAR = 0x00C9;
		private const int EM_GETLINECOUNT = 0x00BA;
		private const int EM_GETRECT = 0x00B2;
		private const int EM_SETRECT = 0x00B3;

		/// <summary>
		/// creates a new instance of the <see cref="TextBoxElement"/> class.
		/// </summary>
		/// <param name="style">The style to use.</param>
		/// <param name="text">the text to display.</param>
		public TextBoxElement(Style style, string text) : base(style)
		{
			Control = CreateTextBoxControl();
			TextBox.Visible = false;
			TextBox.AutoSize = false;
			TextBox.BorderStyle = BorderStyle.None;
      TextBox.Margin = Padding.Empty;
      TextBox.Multiline = true;
			TextBox.AcceptsReturn = true;
			Text = text;
		}

		/// <summary>
		/// creates a new instance of the <see cref="TextBoxElement"/> class.
		/// </summary>
		/// <param name="text"></param>
		public TextBoxElement(string text) : this(null, text)
		{
		}

		/// <summary>
		/// creates a new instance of the <see cref="TextBoxElement"/> class.
		/// </summary>
		/// <param name="style"></param>
		public TextBoxElement(Style style) : this(style, String.Empty)
		{
		}

		/// <summary>
		/// creates a new instance of the <see cref="TextBoxElement"/> class.
		/// </summary>
		public TextBoxElement() : this(null, String.Empty)
		{
		}

		/// <summary>
		/// gets / sets the text in the text edit control.
		/// </summary>
		public string Text
		{
			get { return TextBox == null ? String.Empty : TextBox.Text; }
			set
			{
				if (TextBox != null)
					TextBox.Text = value;
			}
		}

		/// <summary>
		/// gets the text box control hosted in this instance.
		/// </summary>
		public TextBox TextBox
		{
			get { return Control as TextBox; }
		}

		/// <summary>
		/// performs the layout of the text box.
		/// </summary>
		/// <param name="g">Graphics object used to measure the text contents.</param>
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				if (AutoSize)
				{
					// only in case of a textbox without limits
					// use the current text length for calculation
					int maxLength = TextBox.MaxLength;
					// A MaxLength above 50, or none at all, is replaced by the current text length
					// plus 2, with at least 8. Width is measured using that many '0' characters
					// plus two more.
					if (maxLength <= 0 || maxLength > 50)
					{
						maxLength = Math.Max(8, TextBox.Text.Length + 2);
					}

					Style style = RenderStyle;
					Rectangle bounds = Bounds;
					// When AutoWidth is off, the current width is passed in so only the height is
					// computed.
					bounds.Size = Measure(style, g, new System.String('0', maxLength + 2), AutoWidth ? -1 : bounds.Width);
					bounds = style.Inflate(bounds);
					SetSize(bounds.Size);
				}
				SetDirty(false);
			}
		}

		/// <summary>
		/// updates the text box with new configuration from the style.
		/// </summary>
		public override void ApplyStyle()
		{
			if (TextBox != null)
			{
				base.ApplyStyle();
				ApplyTextBoxStyle();
			}
		}

		/// <summary>
		/// creates the actual text box control.
		/// </summary>
		/// <returns>A new instance of the System.Windows.Forms.TextBox class.</returns>
		protected virtual TextBox CreateTextBoxControl()
		{
			return new TextBoxWithTabHandling();
		}

		/// <summary>
		/// applies the styles of the style to the text box.
		/// </summary>
		protected virtual void ApplyTextBoxStyle()
		{
			if (TextBox != null)
			{
				UpdateAlignment();
				bool wordWrap = RenderStyle.WordWrap;
				TextBox.WordWrap = wordWrap;
				// Word wrap also controls Multiline and AcceptsReturn, so a style without wrap
				// gives a single-line box where Enter is not typed.
				TextBox.Multiline = wordWrap;
				TextBox.AcceptsReturn = wordWrap;
			}
		}

		/// <summary>
		/// called when the text of the text box has changed.
		/// </summary>
		/// <param name="e">The event data.</param>
		public override void OnTextChanged(EventArgs e)
		{
			// Vertical centring depends on the line count, so the rectangle is recomputed only
			// when the count changes. -1 turns this off.
			if (Control.IsHandleCreated && _lineCount > -1 && _lineCount != LineCount)
			{
				UpdateAlignment();
			}
			base.OnTextChanged(e);
		}

		/// <summary>
		/// updates the vertical / horizontal alingment of the text box contents.
		/// </summary>
		protected void UpdateAlignment()
		{
			Alignment horiz = RenderStyle.HorizontalAlignment;
			switch (horiz)
			{
				case Alignment.Far: TextBox.TextAlign = HorizontalAlignment.Right; break;
				case Alignment.Center: TextBox.TextAlign = HorizontalAlignment.Center; break;
				default: TextBox.TextAlign = HorizontalAlignment.Left; break;
			}
			switch (RenderStyle.VerticalAlignment)
			{
				case Alignment.Center:
				case Alignment.Far:
					// The format rectangle is shifted down by the unused height, or half of it for
					// centring. E.g. client height 40, 1 line with font height 16 gives 18 used,
					// so 22 for Far and 11 for Center.
					_lineCount = LineCount;
					Rectangle rc = TextBox.ClientRectangle;
					// The extra 2 pixels allow for the text box's own inner margin in the
					// estimate.
					int height = _lineCount * TextBox.Font.Height + 2;
					int move = Math.Max(0, rc.Height - height);
					switch (RenderStyle.VerticalAlignment)
					{
						case Alignment.Far: rc.Offset(0, move); break;
						case Alignment.Center: rc.Offset(0, move / 2); break;
						default: _lineCount = -1; break;
					}
					// EM_SETRECT needs a handle; reading Control.Handle creates one if it does not
					// exist yet.
					SendMessage(Control.Handle, EM_SETRECT, IntPtr.Zero, ref rc);
					break;
			}
		}

		/// <summary>
		/// gets the number of lines in this text element.
		/// </summary>
		protected int LineCount
		{
			get
			{
				return SendMessage(Control.Handle, EM_GETLINECOUNT, IntPtr.Zero, IntPtr.Zero);
			}
		}

		#region TextBoxWithTabHandling

		/// <summary>
		/// a text box control which informs the owner element about keystrokes and tries to resolve tab chars.
		/// </summary>
		/// <remarks>
		/// the owner element can be informed about keystrokes by checking the tag property of the text box.
		/// If the tag instance is a TextBoxElement instance, the host element can inform about keystrokes.
		/// </remarks>
		protected class TextBoxWithTabHandling : System.Windows.Forms.TextBox
		{
			protected override bool IsInputKey(Keys keyData)
			{
				IView view = Parent as IView;
				// Tab, Enter and Escape go to the view when the box would not consume them itself.
				// Ctrl+Enter is kept as input in multiline mode.
				if (view != null && view.HandleElementFocus)
				{
					switch (keyData)
					{
						case Keys.Tab:
						case Keys.Tab | Keys.Shift:
							if (!AcceptsTab)
								return view.IsInputKey(this, keyData);
							break;
						case Keys.Enter:
							if (!AcceptsReturn)
								return view.IsInputKey(this, keyData);
							break;
						case Keys.Enter | Keys.Control:
							if (Multiline)
								return true;
							break;
						case Keys.Escape:
							return view.IsInputKey(this, keyData);
					}
				}
				return base.IsInputKey(keyData);
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				// The owning element, reached through Tag, sees each key before the text box does
				// and may handle or suppress it.
				TextBoxElement ele = Tag as TextBoxElement;
				if (ele != null)
				{
					ele.OnKeyDown(e);
				}
				if (e.KeyData == Keys.Tab || e.KeyData == (Keys.Tab | Keys.Shift))
				{
					if (!AcceptsTab)
					{
						// This stops a tab character from being inserted when tabs are not
						// accepted.
						e.SuppressKeyPress = true;
					}
				}
				base.OnKeyDown(e);
			}

			protected override void OnKeyPress(KeyPressEventArgs e)
			{
				TextBoxElement ele = Tag as TextBoxElement;
				if (ele != null)
				{
					ele.OnKeyPress(e);
				}
				base.OnKeyPress(e);
			}

			protected override void OnKeyUp(KeyEventArgs e)
			{
				TextBoxElement ele = Tag as TextBoxElement;
				if (ele != null)
				{
					ele.OnKeyUp(e);
				}
				base.OnKeyUp(e);
			}

			/// <summary>
			/// Cue banner text.
			/// </summary>
			public string CueBanner { get; set; }

			protected override void WndProc(ref Message m)
			{
				base.WndProc(ref m);
				// After WM_PAINT, the cue banner is drawn over an empty, unfocused box. Drawing it
				// after base painting keeps it from being overwritten.
				if (m.Msg == 0x000F && !this.Focused && string.IsNullOrEmpty(this.Text) && !string.IsNullOrEmpty(CueBanner))
				{
					using (Graphics g = this.CreateGraphics())
					{
						TextFormatFlags flags = TextFormatFlags.NoPadding;
						if (Multiline)
							flags = flags | TextFormatFlags.WordBreak;

						TextRenderer.DrawText(g, CueBanner, Font, ClientRectangle, SystemColors.GrayText, Enabled ? BackColor : SystemColors.Control, flags);
					}
				}
			}
		}
		#endregion
	}
}
