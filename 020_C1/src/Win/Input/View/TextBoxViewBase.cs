/*
 * Lays out an icon panel docked left and a text element that fills the rest of the view, the text
 * element coming from a subclass through GetTextElement. Alignment, read-only and icon properties
 * are passed on to the text element or the icon panel. When MarkEmpty is set, Render draws a red
 * dotted line under an empty, unfocused text box, and the focus handlers invalidate so the line
 * appears or disappears as focus moves.
 */
namespace C1.Win.Input.View
{
	using System;
	using System.Drawing;
	using C1.Framework;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;
	using System.Drawing.Drawing2D;

	abstract class TextBoxViewBase : InputPanel, ITextBoxBaseView
	{
		#region ** fields
		private IInputTextElement _textElement;
		private bool _markEmpty;
		private VerticalAlignment _verticalAlignment;
		private HorizontalAlignment _horizontalAlignment;
		private C1Icon _icon;
		#endregion

		#region ** initializing
		public TextBoxViewBase()
		{
			// The icon panel is added before the text element so the left dock is taken first and
			// the text element fills what remains.
			IconPanel = new Framework.StackPanel();
			AddChild(IconPanel, DockStyle.Left);

			// GetTextElement runs inside this base constructor, so an override runs before the
			// subclass constructor body and cannot rely on fields that body sets.
			_textElement = this.GetTextElement();
			AddChild(_textElement.GetElement(), DockStyle.Fill);

			HitTestable = true;
		}

		protected abstract IInputTextElement GetTextElement();

		protected StackPanel IconPanel { get; }
		#endregion

		#region ** ITextBoxView Members

		public TextBox GetTextBox()
		{
			return _textElement.TextBox;
		}

		public bool MarkEmpty
		{
			get { return _markEmpty; }
			set
			{
				// Redraws only on a change, since the flag affects only the red underline drawn in
				// Render.
				if (_markEmpty != value)
				{
					_markEmpty = value;
					Invalidate();
				}
			}
		}

		public bool ReadOnly
		{
			set { _textElement.ReadOnly = value; }
			get { return _textElement.ReadOnly; }
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get { return _horizontalAlignment; }
			set
			{
				// The field is stored before the switch, so a value outside the three cases is
				// recorded but leaves the text style's alignment unchanged.
				if (_horizontalAlignment != value)
				{
					_horizontalAlignment = value;
					var style = _textElement.Style;
					switch (value)
					{
						case HorizontalAlignment.Left: style.HorizontalAlignment = Alignment.Near; break;
						case HorizontalAlignment.Right: style.HorizontalAlignment = Alignment.Far; break;
						case HorizontalAlignment.Center: style.HorizontalAlignment = Alignment.Center; break;
					}
				}
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return _verticalAlignment; }
			set
			{
				if (_verticalAlignment != value)
				{
					_verticalAlignment = value;
					var style = _textElement.Style;
					switch (value)
					{
						case VerticalAlignment.Top: style.VerticalAlignment = Alignment.Near; break;
						case VerticalAlignment.Bottom: style.VerticalAlignment = Alignment.Far; break;
						case VerticalAlignment.Center: style.VerticalAlignment = Alignment.Center; break;
					}
				}
			}
		}

		public C1Icon Icon
		{
			get { return _icon; }
			set
			{
				// Setting null clears the panel; a non-null icon whose element comes back null
				// also leaves it empty.
				if (_icon != value)
				{
					_icon = value;
					IconPanel.Children.Clear();
					if (_icon != null)
					{
						var elem = IconElement.CreateElement(_icon);
						if (elem != null)
							IconPanel.Children.Add(elem);
					}
				}
			}
		}
		#endregion

		#region ** overrides

		public override void Render(Graphics g, Rectangle r)
		{
			base.Render(g, r);
			// The underline marks an empty field only while the user is not typing in it; a text
			// of null or "" both count as empty.
			if (this.MarkEmpty && !_textElement.TextBox.Focused && string.IsNullOrEmpty(_textElement.TextBox.Text))
			{
				var b = _textElement.Bounds;
				using (var pen = new Pen(Color.Red) { DashStyle = DashStyle.Dot })
					g.DrawLine(pen, b.X, b.Bottom, b.Right, b.Bottom);
			}
		}

		public override void OnGotFocus(System.EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		public override void OnLostFocus(System.EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		#endregion
	}
}
