using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Represents a <see cref="StackPanel"/> that can host a large content 
	/// element and provide scroll buttons to allow the user to scroll the content
	/// into view.
	/// </summary>
	public class ScrollableStackPanel : StackPanel
	{
		//--------------------------------------------------------------------
		#region ** fields
		int _scrollStep = 5;
		/// <summary>
		/// Buttons are shown by default even when no scrolling is possible.
		/// </summary>
		private bool _forceScrollButtons = true;

		/// <summary>
		/// One shared default style, a rounded bordered button darkening when pressed, is built
		/// once for all instances.
		/// </summary>
		private static Style _defaultButtonStyle;

		static ScrollableStackPanel()
		{
			Style s = new Style();
			s.Border = new Thickness(1);
			s.Corners = new Corners(5);
			s.BackColor = SystemColors.Control;
			s.HorizontalAlignment = s.VerticalAlignment = Alignment.Center;
			s.Pressed = s.Clone();
			s.Pressed.BackColor = SystemColors.ControlDark;
			_defaultButtonStyle = s;
		}

		#endregion

		//--------------------------------------------------------------------
		#region ** ctor
		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollableStackPanel"/> class.
		/// </summary>
		/// <param name="style">The <see cref="Style"/> used to draw the <see cref="ScrollableStackPanel"/>'s borders and background.</param>
		/// 
		public ScrollableStackPanel(Style style)
			: base(style)
		{
			// Child order is fixed: index 0 previous button, 1 content panel, 2 next button; the
			// accessors below depend on it.
			Children.Add(new RepeatButtonElement(_defaultButtonStyle, "prev"));
			Children.Add(new ScrollablePanel());
			Children.Add(new RepeatButtonElement(_defaultButtonStyle, "next"));

			foreach (Element el in Children)
			{
				RepeatButtonElement button = el as RepeatButtonElement;
				if (button != null)
				{
					button.Focusable = true;
					button.ShowFocusRectangle = false;
					button.Click += new EventHandler(Button_Click);
				}
			}
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollableStackPanel"/> class
		/// without styling information.
		/// </summary>
		public ScrollableStackPanel()
			: this(null)
		{
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** overrides
		public override void Layout(Graphics g)
		{
			// check layout
			if (IsDirty)
			{
				// get parts of the panel
				Element bPrev = ButtonPrevious;
				Element bNext = ButtonNext;
				ScrollablePanel content = ScrollablePanel;
				// The position is saved before layout because relayout can clamp it, and is
				// restored after.
				Point point = content.ScrollPosition;

				// layou base (stack without scroll buttons)
				base.Layout(g);

				// Buttons start hidden unless forced, and disabled; each is enabled only when
				// scrolling its way is possible.
				bPrev.Visible = bNext.Visible = ForceScrollButtons;
				bPrev.Enabled = bNext.Enabled = false;

				if (Orientation == Orientation.Vertical)
				{
					// adjust panel size
					content.Height = ContentBounds.Height;
					// Each size change is followed by a stack layout so later checks see current
					// sizes.
					base.Layout(g);

					// scroll-y
					if (point.Y != 0)
					{
						bPrev.Enabled = bPrev.Visible = true;
						if (!ForceScrollButtons)
						{
							// When buttons are not forced, each shown button takes its size from
							// the content panel.
							content.Height -= bPrev.Height;
							base.Layout(g);
						}
					}
					// scroll+y
					if (point.Y > content.Height - this.ContentElement.Height)
					{
						bNext.Enabled = bNext.Visible = true;
						if (!ForceScrollButtons)
						{
							content.Height -= bNext.Height;
							base.Layout(g);
						}
					}
				}
				else
				{
					// adjust panel size
					content.Width = ContentBounds.Width;
					base.Layout(g);

					// scroll-x
					if (point.X != 0)
					{
						bPrev.Enabled = bPrev.Visible = true;
						if (!ForceScrollButtons)
						{
							content.Width -= bPrev.Width;
							base.Layout(g);
						}
					}
					// scroll+x
					if (point.X > content.Width - this.ContentElement.Width)
					{
						bNext.Enabled = bNext.Visible = true;
						if (!ForceScrollButtons)
						{
							content.Width -= bNext.Width;
							base.Layout(g);
						}
					}
				}

				// ajust scrolled position (only for max properties)
				content.ScrollPosition = point;

				// layout (again) to display correct
				content.Layout(g);

				// done with layout
				SetDirty(false);
			}
		}
		private void Button_Click(object sender, EventArgs e)
		{
			var delta = ScrollPosition;
			// Previous moves the position toward 0 (positive step) and next toward the negative
			// limit.
			var move = (sender == this.ButtonPrevious ? this.ScrollStep : -this.ScrollStep);
			if (this.Orientation == Orientation.Vertical)
			{
				delta.Offset(0, move);
			}
			else
			{
				delta.Offset(move, 0);
			}
			this.ScrollPosition = delta;
		}
		#endregion

		#region ** object model

		/// <summary>
		/// Gets or sets the current scroll position.
		/// </summary>
		public Point ScrollPosition
		{
			get { return this.ScrollablePanel.ScrollPosition; }
			set
			{
				this.ScrollablePanel.ScrollPosition = value;
				// The stack is marked dirty too, since button visibility depends on the position.
				SetDirty();
			}
		}
		/// <summary>
		/// Gets or sets the amount to scroll when the scroll buttons are pressed, in pixels.
		/// </summary>
		public int ScrollStep
		{
			get { return this._scrollStep; }
			set { this._scrollStep = value; }
		}
		/// <summary>
		/// Gets or sets the time (in milliseconds) that the scroll buttons
		/// should remain pressed when they start repeating.
		/// </summary>
		/// <remarks>
		/// This leaves time for the user to scroll by one step without having 
		/// the buttons repeating.
		/// </remarks>
		public int ScrollDelay
		{
			// Reads come from the previous button; writes set both buttons.
			get { return this.ButtonPrevious.Delay; }
			set { this.ButtonPrevious.Delay = this.ButtonNext.Delay = value; }
		}
		/// <summary>
		/// Gets or sets the time (in milliseconds) that the buttons should remain
		/// pressed when started repeating while the mouse is hovering over them.
		/// </summary>
		/// <remarks>
		/// The idea is to have a fast repeat rate while the user points at the
		/// scroll buttons and a slower one when they move away from the buttons.
		/// </remarks>
		public int ScrollDelayHover
		{
			get { return this.ButtonPrevious.HoverDelay; }
			set { this.ButtonPrevious.HoverDelay = this.ButtonNext.HoverDelay = value; }
		}
		/// <summary>
		/// Gets or sets the time (in milliseconds) between button click events after the initial click.
		/// </summary>
		public int ScrollInterval
		{
			get { return this.ButtonPrevious.Interval; }
			set { this.ButtonPrevious.Interval = this.ButtonNext.Interval = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether the panel should show
		/// scroll buttons even when none are actually required.
		/// </summary>
		public bool ForceScrollButtons
		{
			get { return _forceScrollButtons; }
			set
			{
				if (value != _forceScrollButtons)
				{
					_forceScrollButtons = value;
					SetDirty();
				}
			}
		}
		/// <summary>
		/// Gets the element that represents the scroll up/left button.
		/// </summary>
		public RepeatButtonElement ButtonPrevious
		{
			get { return Children[0] as RepeatButtonElement; }
		}
		/// <summary>
		/// Gets the element that represents the scroll down/right button.
		/// </summary>
		public RepeatButtonElement ButtonNext
		{
			get { return Children[2] as RepeatButtonElement; }
		}
		/// <summary>
		/// Gets the <see cref="ScrollablePanel"/> used to host the content in this panel's.
		/// </summary>
		public ScrollablePanel ScrollablePanel
		{
			get { return Children[1] as ScrollablePanel; }
		}
		/// <summary>
		/// Gets or sets the element that represents the panel's contents.
		/// </summary>
		/// <remarks>
		/// Setting this property to a new value causes the element added
		/// by the <see cref="ScrollablePanel"/> class to be replaced by
		/// the new element.
		/// </remarks>
		public Element ContentElement
		{
			get { return this.ScrollablePanel.ContentElement; }
			set { this.ScrollablePanel.ContentElement = value; }
		}

		/// <summary>
		/// Gets or sets the size of the scroll bar's.
		/// </summary>
		/// <remarks>
		/// By default, the size of each scroll button is equal to the host element's width (or height in a horizontal stack)
		/// You can specify a different size in this property.
		/// </remarks>
		public int ButtonSize
		{
			get
			{
				var button = this.ButtonPrevious;
				// The size follows orientation: height in a vertical stack, width in a horizontal
				// one.
				return Orientation == System.Windows.Forms.Orientation.Vertical ? button.Height : button.Width;
			}
			set 
			{
				if (Orientation == System.Windows.Forms.Orientation.Vertical)
				{
					this.ButtonPrevious.Height = this.ButtonNext.Height = value;
				}
				else
				{
					this.ButtonPrevious.Width = this.ButtonNext.Width = value;
				}
			}
		}
		#endregion
	}
}
